namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    using System;
    using System.Threading.Tasks;
    using CaldaVex.Core.FrontEnd.UserServices.Connection;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

    /// <summary>
    /// Contract of <see cref="PersistentConnectionMonitor"/>, as its callers use it.
    /// </summary>
    internal interface IPersistentConnectionMonitor : IDisposable
    {
        /// <summary>
        /// Occurs when disconnected.
        /// </summary>
        event EventHandler<EventArgs> Disconnected;

        /// <summary>
        /// Whether a persistent connection is currently being monitored.
        /// </summary>
        bool HasPersistentConnection { get; }

        /// <summary>
        /// Sends the specified persistent response on the persistent connection.
        /// </summary>
        /// <param name="response">The persistent response to send.</param>
        /// <exception cref="SerializationException">Thrown when there is a problem serializing the response to send.</exception>
        /// <exception cref="InvalidOperationException">Thrown when there is no persistent connection available to send the response on.</exception>
        /// <exception cref="Exception">Thrown when there is a problem sending the response to the client.</exception>
        Task SendResponseAsync(IPersistentResponse response);

        /// <summary>
        /// Sets the specified persistent connection for monitoring.
        /// </summary>
        /// <param name="newPersistentConnection">The persistent connection to monitor.</param>
        /// <returns>Whether the connection is valid or not (equivalent to "is connected").</returns>
        bool SetConnection(IPersistentConnection newPersistentConnection);

        /// <summary>
        /// Stops monitoring the current persistent connection.
        /// </summary>
        void UnsetConnection();
    }
}
