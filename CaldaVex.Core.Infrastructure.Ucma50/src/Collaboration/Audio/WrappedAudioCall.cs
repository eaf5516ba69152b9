/*
 * Adapts a platform audio/video call and its RelayingMediaProvider to IWrappedAudioCall. Platform
 * Begin/End operations become tasks run through ExceptionWrappingHelper. SDP strings are UTF-8
 * encoded into SdpOffer or SdpAnswer objects and handed to the provider. The constructor
 * subscribes to the call's state changes and the provider's offer and answer events. Each of these
 * is passed to executionContext.Run and re-raised with wrapped arguments until
 * UnregisterEventHandlers detaches them.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Audio
{
    using System;
    using System.Text;
    using System.Threading.Tasks;
    using Microsoft.Rtc.Collaboration;
    using Microsoft.Rtc.Collaboration.AudioVideo;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;
    using CaldaVex.Core.Infrastructure.Ucma50.Utilities;
    internal sealed partial class WrappedAudioCall : IWrappedAudioCall
    {
        private readonly AudioVideoCall audioVideoCall;
        private readonly RelayingMediaProvider relayingMediaProvider;
        private readonly IExecutionContext executionContext;
        public WrappedAudioCall(
            WrappedConversation conversation,
            AudioVideoCall audioVideoCall,
            RelayingMediaProvider mediaProvider,
            IExecutionContext executionContext)
        {
            AssertionHelper.NotNull(conversation, "conversation");
            AssertionHelper.NotNull(audioVideoCall, "audioVideoCall");
            AssertionHelper.NotNull(mediaProvider, "mediaProvider");
            AssertionHelper.NotNull(executionContext, "executionContext");
            this.Conversation = conversation;
            this.audioVideoCall = audioVideoCall;
            this.relayingMediaProvider = mediaProvider;
            this.executionContext = executionContext;
            // These subscriptions keep this object referenced by the call and the provider until
            // UnregisterEventHandlers removes them.
            this.audioVideoCall.StateChanged += this.OnAudioVideoCallStateChanged;
            this.relayingMediaProvider.RemoteAnswerReceived += this.OnRemoteAnswerReceived;
            this.relayingMediaProvider.RemoteOfferReceived += this.OnRemoteOfferReceived;
        }
        public event EventHandler<WrappedCallStateChangedEventArgs> StateChanged;
        public event EventHandler<WrappedSdpOfferReceivedEventArgs> RemoteOfferReceived;
        public event EventHandler<WrappedSdpAnswerReceivedEventArgs> RemoteAnswerReceived;
        public IWrappedConversation Conversation { get; }
        public string CallId => this.audioVideoCall.CallId;
        /// <summary>
        /// Null while the underlying call has no remote endpoint.
        /// </summary>
        public IWrappedParticipantEndpoint RemoteEndpoint =>
            this.audioVideoCall.RemoteEndpoint?.ToWrapped();
        public WrappedCallState State => this.audioVideoCall.State.ToWrapped();
        public void UnregisterEventHandlers()
        {
            this.audioVideoCall.StateChanged -= this.OnAudioVideoCallStateChanged;
            this.relayingMediaProvider.RemoteAnswerReceived -= this.OnRemoteAnswerReceived;
            this.relayingMediaProvider.RemoteOfferReceived -= this.OnRemoteOfferReceived;
        }
        public Task AcceptAsync()
        {
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(this.AcceptCallAsync);
        }
        public void Decline()
        {
            // The wrapper takes a result-returning delegate, so the lambda returns null only to
            // fit ExecuteAndWrapExceptions<object>.
            ExceptionWrappingHelper.ExecuteAndWrapExceptions<object>(
                () =>
                {
                    this.audioVideoCall.Decline(new CallDeclineOptions());
                    return null;
                });
        }
        public void Decline(int responseCode)
        {
            ExceptionWrappingHelper.ExecuteAndWrapExceptions<object>(
                () =>
                {
                    // The given response code is passed in the decline options in place of the
                    // default ones.
                    this.audioVideoCall.Decline(new CallDeclineOptions(responseCode));
                    return null;
                });
        }
        public Task TerminateAsync()
        {
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(this.TerminateCallAsync);
        }
        public void SetInitialOffer(string offer)
        {
            // Encodes the string as UTF-8 into a single content description. It completes the
            // offer that the provider awaits when the platform asks for an outgoing offer, so it
            // may be set before or after EstablishAsync starts.
            this.relayingMediaProvider.SetInitialLocalOffer(
                new SdpOffer(new SdpContentDescription(Encoding.UTF8.GetBytes(offer))));
        }
        public void SetLocalAnswer(string answer)
        {
            // Replies to an offer announced through RemoteOfferReceived; the provider's answer
            // request stays pending until this is called or media is terminated.
            this.relayingMediaProvider.SetLocalAnswer(
                new SdpAnswer(new SdpContentDescription(Encoding.UTF8.GetBytes(answer))));
        }
        public Task EstablishAsync(string destinationUri)
        {
            // Establishes the call to the given destination URI; the parameterless overload calls
            // BeginEstablish without a destination.
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(
                () => Task.Factory.FromAsync<string, CallMessageData>(
                    this.audioVideoCall.BeginEstablish,
                    this.audioVideoCall.EndEstablish,
                    destinationUri,
                    null));
        }
        public Task EstablishAsync()
        {
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(this.EstablishCallAsync);
        }
        public Task RenegotiateAsync(string offer)
        {
            // The offer is encoded before entering the exception wrapper, so a null string throws
            // ArgumentNullException outside it. The provider's InvalidOperationException for a
            // call with no accepted outgoing exchange is raised inside the wrapped lambda.
            var offerBody = new SdpOffer(new SdpContentDescription(Encoding.UTF8.GetBytes(offer)));
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(
                () => this.relayingMediaProvider.RenegotiateAsync(offerBody));
        }
        private void OnRemoteOfferReceived(
            object sender,
            SdpOfferReceivedEventArgs sdpOfferReceivedEventArgs)
        {
            // Platform and provider events are handed to the execution context, and the matching
            // Int method does the actual re-raising with wrapped arguments.
            this.executionContext.Run(this.OnRemoteOfferReceivedInt, sdpOfferReceivedEventArgs);
        }
        private void OnRemoteAnswerReceived(
            object sender,
            SdpAnswerReceivedEventArgs sdpAnswerReceivedEventArgs)
        {
            this.executionContext.Run(this.OnRemoteAnswerReceivedInt, sdpAnswerReceivedEventArgs);
        }
        private void OnAudioVideoCallStateChanged(
            object sender,
            CallStateChangedEventArgs callStateChangedEventArgs)
        {
            this.executionContext.Run(this.OnCallStateChangedInt, callStateChangedEventArgs);
        }
        private Task<CallMessageData> AcceptCallAsync()
        {
            // Turns the call's Begin/End accept pair into a task whose result is the accept's
            // message data.
            return Task.Factory.FromAsync<CallMessageData>(
                this.audioVideoCall.BeginAccept,
                this.audioVideoCall.EndAccept,
                null);
        }
        private Task<CallMessageData> EstablishCallAsync()
        {
            return Task.Factory.FromAsync<CallMessageData>(
                this.audioVideoCall.BeginEstablish,
                this.audioVideoCall.EndEstablish,
                null);
        }
        private Task TerminateCallAsync()
        {
            return Task.Factory.FromAsync(
                this.audioVideoCall.BeginTerminate,
                this.audioVideoCall.EndTerminate,
                null);
        }
        private void OnRemoteOfferReceivedInt(
            SdpOfferReceivedEventArgs eventArgs)
        {
            EventUtilities.SafeRaise(
                this,
                ref this.RemoteOfferReceived,
                eventArgs.ToWrappedEventArgs());
        }
        private void OnRemoteAnswerReceivedInt(
            SdpAnswerReceivedEventArgs eventArgs)
        {
            EventUtilities.SafeRaise(
                this,
                ref this.RemoteAnswerReceived,
                eventArgs.ToWrappedEventArgs());
        }
        private void OnCallStateChangedInt(CallStateChangedEventArgs eventArgs)
        {
            // Platform state-change arguments are converted to wrapped arguments before raising;
            // State also maps the platform state on each read.
            EventUtilities.SafeRaise(
                this,
                ref this.StateChanged, 
                eventArgs.ToWrappedEventArgs());
        }
    }
}
