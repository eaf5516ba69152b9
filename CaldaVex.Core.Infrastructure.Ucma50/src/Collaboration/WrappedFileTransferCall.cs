/*
 * Adapts a file transfer call to the wrapped call interface. The constructor subscribes to three
 * call events, and the handlers re-raise them as wrapped events. Establish, accept, decline,
 * message and terminate operations forward to the call through ExceptionWrappingHelper, while the
 * stream getters pass straight through. The call's events keep this wrapper referenced until
 * UnregisterEventHandlers removes the handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mime;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Utilities;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Internal.Collaboration;
using CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration
{
    internal sealed class WrappedFileTransferCall : IWrappedFileTransferCall
    {
        private readonly WrappedConversation conversation;
        private readonly FileTransferCall fileTransferCall;
        private readonly IExecutionContext executionContext;

        public WrappedFileTransferCall(WrappedConversation conversation, FileTransferCall fileTransferCall, IExecutionContext executionContext)
        {
            AssertionHelper.NotNull(conversation, "conversation");
            AssertionHelper.NotNull(fileTransferCall, "fileTransferCall");
            AssertionHelper.NotNull(executionContext, "executionContext");

            this.conversation = conversation;
            this.fileTransferCall = fileTransferCall;
            this.executionContext = executionContext;
            // A null mime part list stays null through the ?. operator; otherwise Select wraps the
            // parts lazily each time the sequence is enumerated.
            this.InvitationMimeParts = fileTransferCall.InvitationMimeParts?.Select(mp => mp.ToWrapped());

            // The same three method references are detached in UnregisterEventHandlers, and they
            // must match for removal to take effect.
            this.fileTransferCall.StateChanged += this.OnStateChanged;
            this.fileTransferCall.CallMessageReceived += this.OnCallMessageReceived;
            this.fileTransferCall.NegotiationCompleted += this.OnNegotationCompleted;
        }

        public event EventHandler<WrappedCallStateChangedEventArgs> StateChanged;
        public event EventHandler<EventArgs> NegotationCompleted;
        public event EventHandler<ConsumableEventArgs<WrappedCallMessageReceivedEventArgs>> CallMessageReceived;

        public WrappedCallState State => this.fileTransferCall.State.ToWrapped();
        public string CallId => this.fileTransferCall.CallId;
        public IWrappedConversation Conversation => this.conversation;
        public IWrappedParticipantEndpoint RemoteEndpoint => this.fileTransferCall.RemoteEndpoint.ToWrapped();
        public IEnumerable<WrappedMimePartContentDescription> InvitationMimeParts { get; }
        public Task EstablishAsync(string remoteUserId, string fileName, long fileSize, string fileTransferId, int requestId)
        {
            // The remote user id and fileTransferId go directly to the call. The file name, size,
            // fileTransferId again, the conversation's inner endpoint and the request id travel in
            // the establish options.
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync<CallMessageData>(() => this.fileTransferCall.EstablishAsync(remoteUserId, fileTransferId, new FileTransferCallEstablishOptions(fileName, fileSize, fileTransferId, this.conversation.InnerConversation.Endpoint, requestId)));
        }

        public Task AcceptAsync()
        {
            // The Begin/End accept pair becomes a Task<CallMessageData>, but the method returns a
            // plain Task, so callers do not see the message data.
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync<CallMessageData>(() => Task<CallMessageData>.Factory.FromAsync(this.fileTransferCall.BeginAccept, this.fileTransferCall.EndAccept, null));
        }

        public void Decline()
        {
            // The lambda returns null so the synchronous decline fits the generic
            // ExceptionWrappingHelper call.
            ExceptionWrappingHelper.ExecuteAndWrapExceptions<object>(() =>
            {
                this.fileTransferCall.Decline();
                return null;
            });
        }

        public Task SendMessageAsync(ContentType contentType, WrappedMessageType messageType, byte[] messageBody)
        {
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() => this.fileTransferCall.SendMessageAsync(contentType, messageType.ToUcma(), messageBody));
        }

        /// <summary>
        /// Both stream getters return the call's task directly, so their exceptions do not pass
        /// through ExceptionWrappingHelper.
        /// </summary>
        public Task<Stream> GetDownloadStreamAsync()
        {
            return this.fileTransferCall.GetDownloadStreamAsync();
        }

        public Task<Stream> GetUploadStreamAsync(int requestId)
        {
            return this.fileTransferCall.GetUploadStreamAsync(requestId);
        }

        public void Decline(int responseCode)
        {
            ExceptionWrappingHelper.ExecuteAndWrapExceptions<object>(() =>
            {
                // Declines with the caller's response code, carried in CallDeclineOptions.
                this.fileTransferCall.Decline(new CallDeclineOptions(responseCode));
                return null;
            });
        }

        public async Task TerminateAsync()
        {
            await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() => this.fileTransferCall.TerminateAsync());
        }

        public void UnregisterEventHandlers()
        {
            this.fileTransferCall.StateChanged -= this.OnStateChanged;
            this.fileTransferCall.CallMessageReceived -= this.OnCallMessageReceived;
            this.fileTransferCall.NegotiationCompleted -= this.OnNegotationCompleted;
        }

        private void OnStateChanged(object sender, CallStateChangedEventArgs callStateChangedEventArgs)
        {
            // State changes are re-raised inside the execution context, with the library event
            // args converted to wrapped args.
            this.executionContext.Run(cscea => EventUtilities.SafeRaise(this, ref this.StateChanged, cscea.ToWrappedEventArgs()), callStateChangedEventArgs);
        }

        private void OnNegotationCompleted(object sender, EventArgs eventArgs)
        {
            // Raised directly on the thread that delivered the library event, without the
            // execution context, and with a new EventArgs instead of the original.
            EventUtilities.SafeRaise(this, ref this.NegotationCompleted, new EventArgs());
        }

        private void OnCallMessageReceived(object sender, ConsumableEventArgs<CallMessageReceivedEventArgs> consumableEventArgs)
        {
            // The wrapped args start fresh and subscribers may set Consumed. That value is copied
            // back onto the library args after raising, so the library sees whether any handler
            // took the message.
            ConsumableEventArgs<WrappedCallMessageReceivedEventArgs> wrappedConsumableEventArgs = new ConsumableEventArgs<WrappedCallMessageReceivedEventArgs>(consumableEventArgs.EventData.ToWrappedEventArgs());
            EventUtilities.SafeRaise(this, ref this.CallMessageReceived, wrappedConsumableEventArgs);
            consumableEventArgs.Consumed = wrappedConsumableEventArgs.Consumed;
        }
    }
}
