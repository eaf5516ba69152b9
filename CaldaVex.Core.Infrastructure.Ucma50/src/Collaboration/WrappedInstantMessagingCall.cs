/*
 * Adapts a UCMA InstantMessagingCall to IWrappedInstantMessagingCall and ties it to its
 * WrappedConversation. The constructor registers the call with the conversation and subscribes to
 * three UCMA events. Each handler forwards the raw args to the execution context, which calls a
 * matching Raise method that fires the wrapped event. A Terminated state change also removes the
 * call from the conversation, and a flow configuration request creates the wrapped Flow before its
 * event is raised. Begin/End operations become Tasks through Task.Factory.FromAsync inside
 * ExceptionWrappingHelper, and UnregisterEventHandlers undoes the three subscriptions.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Rtc.Collaboration;

using CaldaVex.Core.Infrastructure.Ucma50.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Utilities;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration
{
    internal sealed class WrappedInstantMessagingCall : IWrappedInstantMessagingCall, IEventWrapper
    {
        #region Fields

        private readonly WrappedConversation conversation;
        private readonly InstantMessagingCall instantMessagingCall;
        private readonly IExecutionContext executionContext;

        #endregion
        #region Constructors
        
        public WrappedInstantMessagingCall(
        WrappedConversation conversation,
        InstantMessagingCall instantMessagingCall,
        IExecutionContext executionContext)
        {
            AssertionHelper.NotNull(conversation, "conversation");
            AssertionHelper.NotNull(instantMessagingCall, "instantMessagingCall");
            
            this.conversation = conversation;
            // The call is added to the conversation before any UCMA event is hooked, so the
            // conversation already holds it by the time a Terminated state change asks it to
            // remove the call.
            this.conversation.AddCall(this);
            
            this.instantMessagingCall = instantMessagingCall;
            this.executionContext = executionContext;

            // Each of these three subscriptions is paired with a removal in
            // UnregisterEventHandlers.
            this.instantMessagingCall.StateChanged += this.OnStateChanged;
            this.instantMessagingCall.AutoAcceptNeeded += this.OnAutoAcceptNeeded;
            this.instantMessagingCall.InstantMessagingFlowConfigurationRequested += this.OnInstantMessagingFlowConfigurationRequested;
        }

        #endregion
        #region Events

        public event EventHandler<WrappedCallStateChangedEventArgs> StateChanged;
        public event EventHandler<WrappedInstantMessagingFlowConfigurationRequestedEventArgs> InstantMessagingFlowConfigurationRequested;
        public event EventHandler<WrappedAutoAcceptNeededEventArgs> AutoAcceptNeeded;

        #endregion
        #region Properties

        /// <summary>
        /// Null until OnInstantMessagingFlowConfigurationRequested runs. It is set in that handler
        /// itself, before the raise is handed to the execution context.
        /// </summary>
        public IWrappedInstantMessagingFlow Flow { get; private set; }

        public string UserAgent
        {
            get
            {
                // Always throws NotSupportedException, so callers must not read this property.
                throw new NotSupportedException();
            }
        }

        public WrappedCallState State
        {
            get
            {
                return this.instantMessagingCall.State.ToWrapped();
            }
        }

        public bool IsImmediateAutoAcceptNeeded
        {
            get
            {
                return this.instantMessagingCall.IsImmediateAutoAcceptNeeded;
            }
        }

        public string CallId
        {
            get
            {
                return this.instantMessagingCall.CallId;
            }
        }

        public IWrappedConversation Conversation
        {
            get
            {
                return this.conversation;
            }
        }

        public IWrappedParticipantEndpoint RemoteEndpoint
        {
            get
            {
                return this.instantMessagingCall.RemoteEndpoint.ToWrapped();
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Because the method is declared async, an exception the helper throws synchronously is
        /// stored in the returned task instead of being thrown at the call, unlike the
        /// parameterless EstablishAsync.
        /// </summary>
        public async Task AcceptAsync()
        {
            await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() =>
                Task.Factory.FromAsync(this.instantMessagingCall.BeginAccept, this.instantMessagingCall.EndAccept, state: null));
        }

        public async Task TerminateAsync()
        {
            await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() =>
                Task.Factory.FromAsync(this.instantMessagingCall.BeginTerminate, this.instantMessagingCall.EndTerminate, state: null));
        }
        public void Decline()
        {
            // The generic helper needs a result, so the synchronous Decline is wrapped in a lambda
            // that returns null, and that value is ignored.
            ExceptionWrappingHelper.ExecuteAndWrapExceptions<object>(() =>
            {
                this.instantMessagingCall.Decline();
                return null;
            });
        }

        public void Decline(Int32 responseCode)
        {
            ExceptionWrappingHelper.ExecuteAndWrapExceptions<object>(() =>
            {
                // responseCode goes into CallDeclineOptions without any checks in this method.
                this.instantMessagingCall.Decline(new CallDeclineOptions(responseCode));
                return null;
            });
        }

        public async Task EstablishAsync(string destinationUri, WrappedToastMessage toastMessage)
        {
            await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() =>
                Task.Factory.FromAsync(
                beginMethod: (asyncCallback, state) =>
                this.instantMessagingCall.BeginEstablish(destinationUri, null, new ProvisionalResponseOptions(), new ToastMessage(toastMessage.Message), asyncCallback, state),
                endMethod: this.instantMessagingCall.EndEstablish,
                state: null));
        }

        public Task EstablishAsync()
        {
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() =>
                Task.Factory.FromAsync(this.instantMessagingCall.BeginEstablish, this.instantMessagingCall.EndEstablish, state: null));
        }

        public void UnregisterEventHandlers()
        {
            this.instantMessagingCall.StateChanged -= this.OnStateChanged;
            this.instantMessagingCall.AutoAcceptNeeded -= this.OnAutoAcceptNeeded;
            this.instantMessagingCall.InstantMessagingFlowConfigurationRequested -= this.OnInstantMessagingFlowConfigurationRequested;
        }

        #endregion
        #region Eventhandlers

        private void OnAutoAcceptNeeded(object sender, AutoAcceptNeededEventArgs autoAcceptNeededEventArgs)
        {
            this.executionContext.Run(this.RaiseAutoAcceptCallNeeded, autoAcceptNeededEventArgs);
        }

        private void OnStateChanged(object sender, CallStateChangedEventArgs callStateChangedEventArgs)
        {
            // On Terminated the call is removed from the conversation at once, inside the UCMA
            // handler, before the state event is raised through the execution context.
            if (callStateChangedEventArgs.State == CallState.Terminated)
            {
                this.conversation.SafeRemoveCall(this);
            }

            this.executionContext.Run(this.RaiseStateChanged, callStateChangedEventArgs);
        }

        private void RaiseAutoAcceptCallNeeded(AutoAcceptNeededEventArgs aanea)
        {
            // The UCMA args are ignored, and subscribers receive a new, empty
            // WrappedAutoAcceptNeededEventArgs.
            EventUtilities.SafeRaise(this, ref this.AutoAcceptNeeded, new WrappedAutoAcceptNeededEventArgs());
        }

        private void OnInstantMessagingFlowConfigurationRequested(object sender, InstantMessagingFlowConfigurationRequestedEventArgs instantMessagingFlowConfigurationRequestedEventArgs)
        {
            // Each time this request arrives, a new wrapper replaces Flow, built with this call
            // and the shared execution context. It is assigned before Run so that
            // RaiseInstantMessagingFlowConfigurationRequested reads the new flow.
            this.Flow = new WrappedInstantMessagingFlow(instantMessagingFlowConfigurationRequestedEventArgs.Flow, this, this.executionContext);
            this.executionContext.Run(this.RaiseInstantMessagingFlowConfigurationRequested, instantMessagingFlowConfigurationRequestedEventArgs);
        }

        private void RaiseStateChanged(CallStateChangedEventArgs cscea)
        {
            // The state args are converted here, after the execution context has dispatched the
            // call.
            EventUtilities.SafeRaise(this, ref this.StateChanged, cscea.ToWrappedEventArgs());
        }

        private void RaiseInstantMessagingFlowConfigurationRequested(InstantMessagingFlowConfigurationRequestedEventArgs imfcrea)
        {
            EventUtilities.SafeRaise(this, ref this.InstantMessagingFlowConfigurationRequested, new WrappedInstantMessagingFlowConfigurationRequestedEventArgs(this.Flow));
        }

        #endregion
    }
}
