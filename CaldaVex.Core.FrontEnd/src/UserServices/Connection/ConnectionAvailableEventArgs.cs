using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection
{
    /// <summary>
    /// Arguments used for the event of a persistent connection already available object being passed to an event.
    /// </summary>
    public sealed class ConnectionAvailableEventArgs : EventArgs
    {
        /// <summary>
        /// Constructs the event arguments with the persistent connection available object.
        /// </summary>
        /// <param name="persistentConnection">The persistent connection available.</param>
        public ConnectionAvailableEventArgs(IPersistentConnection persistentConnection)
        {
            // No null check is made, so subscribers may receive a null connection.
            PersistentConnection = persistentConnection;
        }

        /// <summary>
        /// The persistent connection passed in with the event.
        /// </summary>
        public IPersistentConnection PersistentConnection { get; }
    }
}
