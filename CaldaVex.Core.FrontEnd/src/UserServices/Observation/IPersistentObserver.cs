namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    using System;

    /// <summary>
    /// Observes a session over one persistent connection: it handles the client's requests and
    /// sends the session's responses until the connection drops.
    /// </summary>
    internal interface IPersistentObserver : IDisposable
    {
        /// <summary>
        /// Occurs when the persistent connection of this observer has been lost.
        /// </summary>
        event EventHandler<EventArgs> Disconnected;

        /// <summary>
        /// Gets the manager that sends responses over the persistent connection.
        /// </summary>
        IPersistentResponseManager PersistentResponseManager { get; }

        /// <summary>
        /// Starts observation with the synchronization ID the client supplied.
        /// </summary>
        /// <param name="synchronizationId">The initial synchronization ID.</param>
        void SetInitialSynchronizationId(long synchronizationId);
    }
}
