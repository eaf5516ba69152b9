/*
 * Defines a long-lived client connection and the states it moves through. The connection raises
 * RequestReceived for incoming requests and Disconnected when it drops. It also sends responses
 * asynchronously and has an Open method.
 */
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection
{
    /// <summary>
    /// Values are implicit, so Initial is 0 and Disposed is 4; inserting a state renumbers every
    /// state after it.
    /// </summary>
    public enum PersistentConnectionState
    {
        Initial,
        Connecting,
        Connected,
        Disconnected,
        Disposed
    }

    public interface IPersistentConnection : IDisposable
    {
        event EventHandler<EventArgs> Disconnected;
        event EventHandler<RequestReceivedEventArgs> RequestReceived;

        bool IsConnected { get; }
        DateTimeOffset CreatedAt { get; }

        Task SendAsync(IPersistentResponse response);
        void Open();
    }
}
