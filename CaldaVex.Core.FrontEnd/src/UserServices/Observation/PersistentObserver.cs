using System;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    /// <summary>
    /// Observes a session over one persistent connection. While it lives, the client's requests are
    /// handled by its <see cref="IClientRequestHandler"/> and responses may be sent; when the
    /// connection monitor reports the connection lost, it raises <see cref="Disconnected"/>.
    /// </summary>
    internal sealed class PersistentObserver : IPersistentObserver
    {
        #region Fields

        private readonly IClientRequestHandler clientRequestHandler;
        private readonly IPersistentConnectionMonitor persistentConnectionMonitor;
        private readonly ISynchronizationManager synchronizationManager;
        private readonly IObservationState observationState;
        private readonly DisposalFlag disposalFlag;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="PersistentObserver"/> class.
        /// </summary>
        /// <param name="clientRequestHandler">The handler of the connection's requests; this observer disposes it.</param>
        /// <param name="persistentConnectionMonitor">The monitor that holds the connection.</param>
        /// <param name="persistentResponseManager">The manager that sends responses over the connection.</param>
        /// <param name="synchronizationManager">The synchronization manager of the session.</param>
        /// <param name="observationState">The observation state shared with the observation policies.</param>
        public PersistentObserver(
            IClientRequestHandler clientRequestHandler,
            IPersistentConnectionMonitor persistentConnectionMonitor,
            IPersistentResponseManager persistentResponseManager,
            ISynchronizationManager synchronizationManager,
            IObservationState observationState)
        {
            AssertionHelper.NotNull(clientRequestHandler, nameof(clientRequestHandler));
            AssertionHelper.NotNull(persistentConnectionMonitor, nameof(persistentConnectionMonitor));
            AssertionHelper.NotNull(persistentResponseManager, nameof(persistentResponseManager));
            AssertionHelper.NotNull(synchronizationManager, nameof(synchronizationManager));
            AssertionHelper.NotNull(observationState, nameof(observationState));

            this.clientRequestHandler = clientRequestHandler;
            this.persistentConnectionMonitor = persistentConnectionMonitor;
            this.PersistentResponseManager = persistentResponseManager;
            this.synchronizationManager = synchronizationManager;
            this.observationState = observationState;
            disposalFlag = new DisposalFlag("Persistent Observer");

            // Responses can go out from now on, as a connection exists to carry them.
            this.observationState.IsReadyForResponses = true;
            this.persistentConnectionMonitor.Disconnected += OnPersistentConnectionDisconnected;
        }

        #endregion

        #region IPersistentObserver

        /// <summary>
        /// Occurs when the persistent connection has been lost.
        /// </summary>
        public event EventHandler<EventArgs> Disconnected;

        /// <summary>
        /// Gets the manager that sends responses over the persistent connection.
        /// </summary>
        public IPersistentResponseManager PersistentResponseManager { get; }

        /// <summary>
        /// Begins synchronization with the ID the client supplied.
        /// </summary>
        public void SetInitialSynchronizationId(long synchronizationId)
        {
            disposalFlag.AssertNotDisposed("Cannot set the initial synchronization ID as this persistent observer is disposed.");

            synchronizationManager.BeginSynchronization(synchronizationId);
        }

        /// <summary>
        /// Stops handling requests; no responses are flushed until a new observer exists.
        /// </summary>
        public void Dispose()
        {
            if (!disposalFlag.TrySet())
            {
                return;
            }

            persistentConnectionMonitor.Disconnected -= OnPersistentConnectionDisconnected;
            observationState.IsReadyForResponses = false;
            clientRequestHandler.Dispose();
        }

        #endregion

        #region Helpers

        private void OnPersistentConnectionDisconnected(object sender, EventArgs eventArgs)
        {
            Logger.Verbose("Persistent observer '{0}' is handling the loss of its persistent connection.", this);
            EventUtilities.SafeRaise(this, ref Disconnected, EventArgs.Empty);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Persistent Observer: Connection Monitor='{persistentConnectionMonitor}']";
        }

        #endregion
    }
}
