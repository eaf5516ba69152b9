namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    using CaldaVex.Core.FrontEnd.UserServices.Connection;
    using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
    using CaldaVex.Core.FrontEnd.UserServices.Model;
    using CaldaVex.Core.FrontEnd.UserServices.Observation.Policies;

    /// <summary>
    /// Creates the observers of a session: one per persistent connection, and a push observer while
    /// the session has none.
    /// </summary>
    internal interface IObserverFactory
    {
        /// <summary>
        /// Creates the observer of a new persistent connection.
        /// </summary>
        /// <param name="observationPoliciesManager">The policies that handle the client's requests.</param>
        /// <param name="sessionStateModel">The state model of the session.</param>
        /// <param name="persistentConnectionMonitor">The monitor that already holds <paramref name="persistentConnection"/>.</param>
        /// <param name="persistentConnection">The persistent connection to observe.</param>
        /// <returns>The new persistent observer.</returns>
        IPersistentObserver CreatePersistentObserver(IObservationPoliciesManager observationPoliciesManager, ISessionStateModel sessionStateModel, IPersistentConnectionMonitor persistentConnectionMonitor, IPersistentConnection persistentConnection);

        /// <summary>
        /// Creates the observer that sends push responses while there is no persistent connection.
        /// </summary>
        /// <param name="pushResponseGenerator">The generator of the push responses.</param>
        /// <returns>The new push observer.</returns>
        IPushObserver CreatePushObserver(IPushResponseGenerator pushResponseGenerator);
    }
}
