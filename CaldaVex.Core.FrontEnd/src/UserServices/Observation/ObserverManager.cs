namespace CaldaVex.Core.FrontEnd.UserServices.Observation {
    using System;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.FrontEnd.UserServices.Connection;
    using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
    using CaldaVex.Core.FrontEnd.UserServices.Model;

    /// <summary>
    /// Implements <see cref="IObserverManager" />.
    /// </summary>
    internal sealed class ObserverManager : IObserverManager, IDisposable {
        /// <summary>
        /// Used to generate push responses.
        /// </summary>
        private readonly IPushResponseGenerator pushResponseGenerator;

        /// <summary>
        /// Used to interact with session state.
        /// </summary>
        private readonly ISessionStateModel sessionStateModel;

        /// <summary>
        /// Used to create observers.
        /// </summary>
        private readonly IObserverFactory observerFactory;

        /// <summary>
        /// Used to monitor the state of the persistent connection.
        /// </summary>
        private readonly IPersistentConnectionMonitor persistentConnectionMonitor;

        /// <summary>
        /// Used to manage observation policies.
        /// </summary>
        private readonly IObservationPoliciesManager observationPoliciesManager;

        /// <summary>
        /// Used to keep track of disposal.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Observer Manager");

        /// <summary>
        /// Initializes a new instance of the <see cref="ObserverManager"/> class.
        /// </summary>
        /// <param name="pushResponseGenerator">Used to generate push responses.</param>
        /// <param name="sessionStateModel">Used to interact with session state.</param>
        /// <param name="observerFactory">Used to create observers.</param>
        /// <param name="persistentConnectionMonitor">Used to monitor the state of the persistent connection.</param>
        /// <param name="observationPoliciesManager">Used to manage observation policies.</param>
        /// <exception cref="ArgumentNullException"><paramref name="pushResponseGenerator" />, <paramref name="sessionStateModel" />, <paramref name="observerFactory" />, <paramref name="persistentConnectionMonitor" />, or <paramref name="observationPoliciesManager" /> is <see langword="null" />.</exception>
        public ObserverManager(IPushResponseGenerator pushResponseGenerator, ISessionStateModel sessionStateModel, IObserverFactory observerFactory, IPersistentConnectionMonitor persistentConnectionMonitor, IObservationPoliciesManager observationPoliciesManager) {
            AssertionHelper.NotNull(pushResponseGenerator, nameof(pushResponseGenerator));
            AssertionHelper.NotNull(sessionStateModel, nameof(sessionStateModel));
            AssertionHelper.NotNull(observerFactory, nameof(observerFactory));
            AssertionHelper.NotNull(persistentConnectionMonitor, nameof(persistentConnectionMonitor));
            AssertionHelper.NotNull(observationPoliciesManager, nameof(observationPoliciesManager));

            this.pushResponseGenerator = pushResponseGenerator;
            this.sessionStateModel = sessionStateModel;
            this.observerFactory = observerFactory;
            this.persistentConnectionMonitor = persistentConnectionMonitor;
            this.observationPoliciesManager = observationPoliciesManager;
        }

        /// <summary>
        /// Gets the push observer.
        /// </summary>
        /// <value>The push observer or <see langword="null" /> if none exists.</value>
        public IPushObserver PushObserver { get; private set; }

        /// <summary>
        /// Gets the persistent observer.
        /// </summary>
        /// <value>The persistent observer or <see langword="null" /> if none exists.</value>
        public IPersistentObserver PersistentObserver { get; private set; }

        /// <summary>
        /// Disposes the instance.
        /// </summary>
        public void Dispose() {
            // TrySet succeeds only once, so a second Dispose call does nothing.
            if (!this.disposalFlag.TrySet()) {
                return;
            }

            // Each check is needed because the cleanup methods throw InvalidOperationException
            // when their observer is null.
            if (this.PersistentObserver != null) {
                this.CleanUpPersistentConnection();
            }

            if (this.PushObserver != null) {
                this.CleanUpPushConnection();
            }
        }

        /// <summary>
        /// Sets the persistent observer.
        /// </summary>
        /// <param name="persistentConnection">The persistent connection.</param>
        /// <param name="synchronizationId">The initial synchronization ID to use for observation or <see langword="null" /> if delta repository based observation will be used instead.</param>
        /// <returns><see langword="true" /> if the persistent observer was set, <see langword="false" /> if the connection monitor refused to set the connection.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="persistentConnection" /> is <see langword="null" />.</exception>
        /// <exception cref="ObjectDisposedException">The instance has been disposed.</exception>
        public bool SetPersistentObserver(IPersistentConnection persistentConnection, long? synchronizationId) {
            // Disposal is checked after the null argument check, so a null connection throws
            // ArgumentNullException even on a disposed instance.
            AssertionHelper.NotNull(persistentConnection, nameof(persistentConnection));
            this.disposalFlag.AssertNotDisposed("Cannot set the persistent observer as this instance is disposed.");

            // Registration happens before the old observer is cleaned up, so the unregister inside
            // that cleanup matches the old observer's registration, not this new one. If the
            // monitor rejects the connection below, this registration stays in place with no
            // persistent observer set.
            this.sessionStateModel.RegisterPersistentObserver();

            // The old observer must be cleaned up first, because that cleanup unsets the monitor's
            // connection before the new one is set.
            if (this.PersistentObserver != null) {
                Logger.Verbose("Cleaning up existing persistent observer '{0}' as first stage of initializing new persistent observer for connection '{1}'.", this.PersistentObserver, persistentConnection);
                this.CleanUpPersistentConnection();
            } else {
                Logger.Verbose("Skipping cleaning up existing persistent observer as first stage of initializing new persistent observer for connection '{0}' as no persistent observer exists.", persistentConnection);
            }

            // A new persistent observer replaces push observation, so any push observer is
            // dropped.
            if (this.PushObserver != null) {
                Logger.Verbose("Cleaning up existing push observer '{0}' as first stage of initializing new persistent observer for connection '{1}'.", this.PushObserver, persistentConnection);
                this.CleanUpPushConnection();
            } else {
                Logger.Verbose("Skipping cleaning up existing push observer as first stage of initializing new persistent observer for connection '{0}' as no push observer exists.", persistentConnection);
            }

            // When this returns false, both observers are left null.
            var success = this.persistentConnectionMonitor.SetConnection(persistentConnection);
            if (!success) {
                Logger.Verbose("Abandoning setting up persistent observer for new connection '{0}' as the connection monitor rejected the connection.", persistentConnection);
            } else {
                Logger.Verbose("Initializing persistent observer for new connection '{0}' as the connection monitor accepted the connection.", persistentConnection);
                this.PersistentObserver = this.observerFactory.CreatePersistentObserver(this.observationPoliciesManager, this.sessionStateModel, this.persistentConnectionMonitor, persistentConnection);
                // The manager subscribes here so that a dropped connection falls back to push. The
                // handler is removed in CleanUpPersistentConnection.
                this.PersistentObserver.Disconnected += this.OnPersistentObserverDisconnected;
                // A null ID means delta repository based observation is used instead of an initial
                // synchronization ID.
                if (synchronizationId != null) {
                    Logger.Verbose("Setting initial synchronization ID as '{0}' as final stage of initializing persistent observer for new connection '{1}'.", synchronizationId.Value, persistentConnection);
                    this.PersistentObserver.SetInitialSynchronizationId(synchronizationId.Value);
                } else {
                    Logger.Verbose("Skipping setting initial synchronization ID as final stage of initializing persistent observer for new connection '{0}' as no synchronization ID was supplied.", persistentConnection);
                }
            }

            return success;
        }

        /// <summary>
        /// Handles the disconnection of the persistent observer.
        /// </summary>
        private void OnPersistentObserverDisconnected(object sender, EventArgs eventArgs) {
            Logger.Verbose("Handling disconnection of persistent observer by cleaning up persistent observation and activating push observation.");

            // The order is: tear down the persistent observer, deactivate the policies, then
            // create the push observer. An existing PushObserver is replaced here without cleanup.
            this.CleanUpPersistentConnection();
            this.observationPoliciesManager.Deactivate();
            this.PushObserver = this.observerFactory.CreatePushObserver(this.pushResponseGenerator);
        }

        /// <summary>
        /// Cleans up the persistent connection.
        /// </summary>
        private void CleanUpPersistentConnection() {
            if (this.PersistentObserver == null) {
                // Callers must check for null first; both Dispose and SetPersistentObserver do.
                throw new InvalidOperationException("Cannot clean up persistent connection as no persistent observer exists.");
            }

            this.sessionStateModel.UnregisterPersistentObserver();
            // The handler is removed before Dispose, so a Disconnected event raised while
            // disposing does not run the handler again and recurse into this cleanup.
            this.PersistentObserver.Disconnected -= this.OnPersistentObserverDisconnected;
            this.PersistentObserver.Dispose();
            this.PersistentObserver = null;
            // The monitor's connection is unset last, after the observer that used it has been
            // disposed.
            this.persistentConnectionMonitor.UnsetConnection();
        }

        /// <summary>
        /// Cleans up the push connection.
        /// </summary>
        private void CleanUpPushConnection() {
            if (this.PushObserver == null) {
                throw new InvalidOperationException("Cannot clean up push connection as no push observer exists.");
            }

            // The push observer is only dropped; it is not disposed.
            this.PushObserver = null;
        }
    }
}
