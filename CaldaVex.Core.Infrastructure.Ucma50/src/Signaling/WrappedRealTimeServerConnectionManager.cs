/*
 * Relays a UCMA server connection manager's incoming-connection and TLS-failure events as this
 * wrapper's own events, converting each argument to a wrapped type and raising it through the
 * execution context inherited from the base wrapper. Subscriptions are made in the constructor and
 * stay active until UnregisterEventHandlers is called. Subscribers are reached through SafeRaise,
 * on whatever path the execution context's Run provides.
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
    internal sealed class WrappedRealTimeServerConnectionManager : WrappedRealTimeConnectionManager<RealTimeServerConnectionManager>, IWrappedRealTimeServerConnectionManager
    {
        /// <summary>
        /// The base constructor runs first and stores the manager, so RealTimeConnectionManager is
        /// available for subscribing here.
        /// </summary>
        public WrappedRealTimeServerConnectionManager(RealTimeServerConnectionManager realTimeServerConnectionManager, IExecutionContext executionContext) : base(realTimeServerConnectionManager, executionContext)
        {
            RealTimeConnectionManager.IncomingConnectionAdded += OnIncomingConnectionAdded;
            RealTimeConnectionManager.IncomingConnectionRemoved += OnIncomingConnectionRemoved;
            RealTimeConnectionManager.IncomingTlsNegotiationFailed += OnIncomingTlsNegotiationFailed;
        }

        public override void UnregisterEventHandlers()
        {
            RealTimeConnectionManager.IncomingConnectionAdded -= OnIncomingConnectionAdded;
            RealTimeConnectionManager.IncomingConnectionRemoved -= OnIncomingConnectionRemoved;
            RealTimeConnectionManager.IncomingTlsNegotiationFailed -= OnIncomingTlsNegotiationFailed;
            // This class's handlers are removed before the base removes its own.
            base.UnregisterEventHandlers();
        }

        public event EventHandler<WrappedIncomingConnectionAddedEventArgs> IncomingConnectionAdded;
        public event EventHandler<WrappedIncomingConnectionRemovedEventArgs> IncomingConnectionRemoved;
        public event EventHandler<System.IO.ErrorEventArgs> IncomingTlsNegotiationFailed;

        private void OnIncomingTlsNegotiationFailed(object sender, System.IO.ErrorEventArgs errorEventArgs)
        {
            // The exception is converted before Run, and a fresh ErrorEventArgs carries the
            // wrapped exception instead of the original UCMA one.
            var ex = UcmaExceptionConverter.ToWrappedException(errorEventArgs.GetException());
            this.ExecutionContext.Run(eea_ => IncomingTlsNegotiationFailed.SafeRaise(this, eea_), new System.IO.ErrorEventArgs(ex));
        }

        private void OnIncomingConnectionAdded(object sender, IncomingConnectionAddedEventArgs incomingConnectionAddedEventArgs)
        {
            // The wrapped arguments are built eagerly on the UCMA thread. Only the raise itself
            // runs inside the execution context.
            this.ExecutionContext.Run(icaea_ => IncomingConnectionAdded.SafeRaise(this, icaea_), incomingConnectionAddedEventArgs.ToWrappedEventArgs());
        }

        private void OnIncomingConnectionRemoved(object sender, IncomingConnectionRemovedEventArgs incomingConnectionRemovedEventArgs)
        {
            this.ExecutionContext.Run(icrea_ => IncomingConnectionRemoved.SafeRaise(this, icrea_), incomingConnectionRemovedEventArgs.ToWrappedEventArgs());
        }
    }
}
