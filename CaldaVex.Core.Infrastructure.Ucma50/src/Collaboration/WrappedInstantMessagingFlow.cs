/*
 * Wraps a UCMA InstantMessagingFlow that belongs to one instant messaging call. Composing state,
 * flow state and remote capabilities are read or written through to the flow, converted between
 * wrapped and UCMA types. Sending a message becomes a Task built from the Begin/End pair inside
 * ExceptionWrappingHelper. The constructor hooks three flow events and re-raises them as wrapped
 * events through the execution context, until UnregisterEventHandlers detaches them.
 */
using System;
using System.Net.Mime;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using CaldaVex.Core.Ucma.Wrappers.Utilities;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Collaboration.ComponentModel;
using Microsoft.Rtc.Signaling;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration
{
    internal sealed class WrappedInstantMessagingFlow : IWrappedInstantMessagingFlow, IEventWrapper
    {
        private readonly InstantMessagingFlow flow;
        private readonly IExecutionContext executionContext;

        /// <summary>
        /// The arguments are stored as given. A null flow fails at the first event subscription
        /// below.
        /// </summary>
        internal WrappedInstantMessagingFlow(InstantMessagingFlow flow, IWrappedInstantMessagingCall instantMessagingCall,
            IExecutionContext executionContext)
        {
            this.flow = flow;
            this.Call = instantMessagingCall;
            this.executionContext = executionContext;

            this.flow.StateChanged += OnStateChanged;
            this.flow.MessageReceived += OnMessageReceived;
            this.flow.RemoteComposingStateChanged += OnRemoteComposingStateChanged;
        }

        #region IWrappedInstantMessagingFlow Members

        public event EventHandler<WrappedMediaFlowStateChangedEventArgs> StateChanged;

        public event EventHandler<WrappedInstantMessageReceivedEventArgs> MessageReceived;

        public event EventHandler<WrappedComposingStateChangedEventArgs> RemoteComposingStateChanged;

        /// <summary>
        /// The owning call passed to the constructor; it is never reassigned.
        /// </summary>
        public IWrappedInstantMessagingCall Call { get; }

        public WrappedComposingState LocalComposingState
        {
            get { return flow.LocalComposingState.ToWrapped(); }
            // The value is converted and written straight to the flow; this wrapper raises no
            // event of its own.
            set
            {
                flow.LocalComposingState = value.ToUcma();
            }
        }

        public WrappedMediaFlowState State => this.flow.State.ToWrapped();

        public WrappedInstantMessagingMediaCapabilities SupportedRemoteMediaCapabilities =>
            flow.SupportedRemoteMediaCapabilities.ToWrapped();

        public void UnregisterEventHandlers()
        {
            this.flow.StateChanged -= OnStateChanged;
            this.flow.MessageReceived -= OnMessageReceived;
            this.flow.RemoteComposingStateChanged -= OnRemoteComposingStateChanged;
        }

        public async Task SendMessageAsync(IWrappedOutboundInstantMessage outboundInstantMessage)
        {
            // The wrapped message is converted to a ContentDescription, whose ContentType and
            // GetBody bytes are passed to BeginSendInstantMessage. The SendInstantMessageResult is
            // awaited and then discarded.
            ContentDescription contentDescription = outboundInstantMessage.ToUcma();
            await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(
                () => Task<SendInstantMessageResult>.Factory.FromAsync(flow.BeginSendInstantMessage, flow.EndSendInstantMessage,
                    contentDescription.ContentType,
                    contentDescription.GetBody(), null));
        }

        /// <summary>
        /// Raw overload: the content type and byte body go to UCMA unchanged, with no conversion
        /// step.
        /// </summary>
        public async Task SendMessageAsync(ContentType contentType, byte[] body)
        {
            await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(
                () => Task<SendInstantMessageResult>.Factory.FromAsync(flow.BeginSendInstantMessage, flow.EndSendInstantMessage,
                    contentType,
                    body, null));
        }

        #endregion

        /// <summary>
        /// The UCMA args are handed to executionContext.Run as state and converted inside the
        /// delegate. The two handlers below follow the same pattern.
        /// </summary>
        private void OnRemoteComposingStateChanged(object sender, ComposingStateChangedEventArgs e)
        {
            executionContext.Run(
                args => EventUtilities.SafeRaise(this, ref this.RemoteComposingStateChanged, args.ToWrappedEventArgs()), e);
        }

        private void OnMessageReceived(object sender, InstantMessageReceivedEventArgs e)
        {
            executionContext.Run(args => EventUtilities.SafeRaise(this, ref this.MessageReceived, args.ToWrappedEventArgs()), e);
        }

        private void OnStateChanged(object sender, MediaFlowStateChangedEventArgs e)
        {
            executionContext.Run(args => EventUtilities.SafeRaise(this, ref this.StateChanged, args.ToWrappedEventArgs()), e);
        }
    }
}
