/*
 * Wraps a UCMA SipEndpoint and forwards its registration-state and message events as wrapped
 * events, raised through the injected execution context. It also exposes the endpoint's Uuid.
 * Handlers are attached in the constructor and detached by UnregisterEventHandlers.
 */
using Microsoft.Rtc.Signaling;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using System;

namespace CaldaVex.Core.Infrastructure.Ucma50.Signaling
{
    // there's no need for a separation between the interface and the object
    // implementing it, so make this type internal sealed to ensure that it
    // can't be subclassed
    internal sealed class WrappedSipEndpoint : WrappedRealTimeEndpoint<SipEndpoint>, IWrappedSipEndpoint
    {
        private readonly IExecutionContext executionContext;

        public WrappedSipEndpoint(SipEndpoint sipEndpoint, CaldaVex.Core.Common.Runtime.IExecutionContext executionContext)
            : base(sipEndpoint)
        {
            // Checked before subscribing, since every forwarded event depends on this context.
            AssertionHelper.NotNull(executionContext, "executionContext");
            this.executionContext = executionContext;
            // MessageReceived is reached through a cast to RealTimeEndpoint, the base type that
            // exposes it.
            InnerEndpoint.RegistrationStateChanged += OnRegistrationStateChanged;
            ((RealTimeEndpoint)InnerEndpoint).MessageReceived += OnMessageReceived;
        }

        public override void UnregisterEventHandlers()
        {
            // Unlike the server connection manager, the base handlers are removed before this
            // class's own.
            base.UnregisterEventHandlers();
            InnerEndpoint.RegistrationStateChanged -= OnRegistrationStateChanged;
            ((RealTimeEndpoint)InnerEndpoint).MessageReceived -= OnMessageReceived;
        }

        public event EventHandler<WrappedRegistrationStateChangedEventArgs> RegistrationStateChanged;
        public event EventHandler<WrappedMessageReceivedEventArgs> MessageReceived;

        public string UuId { get { return InnerEndpoint.Uuid; } }

        private void OnMessageReceived(object sender, MessageReceivedEventArgs eventArgs)
        {
            // The raw UCMA arguments are passed in, and conversion to wrapped arguments happens
            // inside the execution context rather than on the calling thread.
            executionContext.Run(mrea => MessageReceived.SafeRaise(this, mrea.ToWrappedEventArgs()), eventArgs);
        }

        private void OnRegistrationStateChanged(object sender, RegistrationStateChangedEventArgs registrationStateChangedEventArgs)
        {
            executionContext.Run(rssea => RegistrationStateChanged.SafeRaise(this, rssea.ToWrappedEventArgs()), registrationStateChangedEventArgs);
        }
    }
}
