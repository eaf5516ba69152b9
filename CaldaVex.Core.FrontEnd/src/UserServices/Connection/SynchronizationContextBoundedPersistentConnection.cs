/*
 * Wraps another persistent connection so that every call going out to it and every event coming
 * back from it passes through a synchronization context perimeter. Open, SendAsync and Dispose are
 * handed to the perimeter's RunOutbound. The wrapped connection's RequestReceived and Disconnected
 * events are caught by private handlers and re-raised to this wrapper's own subscribers through
 * RaiseInboundEvent. IsConnected and CreatedAt are read straight from the wrapped connection
 * without the perimeter. The wrapper subscribes to the inner events at construction and
 * unsubscribes in Dispose, so its handlers live only as long as the wrapper does.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection
{
    /// <summary>
    /// A <see cref="IPersistentConnection"/> that is bound to a 
    /// synchronization context via an <see cref="ISynchronizationContextPerimeter"/>
    /// of pre-determined kind (as specified at construction time).
    /// </summary>
    internal sealed class SynchronizationContextBoundedPersistentConnection : IPersistentConnection
    {
        /// <summary>
        /// Both fields are set once in the constructor and shared by every member; the inner
        /// connection is the only one that does real transport work.
        /// </summary>
        private readonly IPersistentConnection persistentConnection;
        private readonly ISynchronizationContextPerimeter synchronizationContextPerimeter;

        /// <summary>
        /// Creates a new synchronization context bounded persistent connection.
        /// </summary>
        /// <param name="persistentConnection">the connection to which to bind</param>
        /// <param name="synchronizationContextPerimeter">the synchronization context perimeter with which to associate the connection</param>
        public SynchronizationContextBoundedPersistentConnection(IPersistentConnection persistentConnection, ISynchronizationContextPerimeter synchronizationContextPerimeter)
        {
            AssertionHelper.NotNull(persistentConnection, nameof(persistentConnection));
            AssertionHelper.NotNull(synchronizationContextPerimeter, nameof(synchronizationContextPerimeter));

            this.persistentConnection = persistentConnection;
            this.synchronizationContextPerimeter = synchronizationContextPerimeter;

            // Subscribing here means inner events start reaching this wrapper as soon as it
            // exists, even before Open is called.
            this.persistentConnection.Disconnected += OnDisconnected;
            this.persistentConnection.RequestReceived += OnRequestReceived;
        }

        /// <inheritdoc/>
        public event EventHandler<EventArgs> Disconnected;

        /// <inheritdoc/>
        public event EventHandler<RequestReceivedEventArgs> RequestReceived;

        /// <inheritdoc/>
        public void Dispose()
        {
            // Disposal of the inner connection is routed through the perimeter like every other
            // outbound call; the null argument is an unused state value.
            this.synchronizationContextPerimeter.RunOutbound((object _) =>
            {
                this.persistentConnection.Dispose();
            }, null);

            // Detaching both handlers stops the inner connection from forwarding events to this
            // wrapper and from holding a reference to it through the delegates.
            this.persistentConnection.Disconnected -= OnDisconnected;
            this.persistentConnection.RequestReceived -= OnRequestReceived;
        }

        /// <inheritdoc/>
        public bool IsConnected => this.persistentConnection.IsConnected;

        /// <inheritdoc/>
        public DateTimeOffset CreatedAt => this.persistentConnection.CreatedAt;

        /// <inheritdoc/>
        public Task SendAsync(IPersistentResponse response)
        {
            // The response is passed as the state argument and reaches the lambda as r, so the
            // lambda uses no captured local; the inner task is returned to the caller.
            return this.synchronizationContextPerimeter.RunOutbound((r) =>
            {
                return this.persistentConnection.SendAsync(r);
            }, response);
        }

        /// <inheritdoc/>
        public void Open()
        {
            // Opening goes through the perimeter in the same way as disposal, with an unused null
            // state.
            this.synchronizationContextPerimeter.RunOutbound((object _) =>
            {
                this.persistentConnection.Open();
            }, null);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return $"[Synchronization Context Bounded Perimeter Persistent Connection: Perimeter='{this.synchronizationContextPerimeter}', Persistent Connection='{this.persistentConnection}']";
        }

        private void OnRequestReceived(object sender, RequestReceivedEventArgs requestReceivedEventArgs)
        {
            // The sender is replaced by this wrapper, so subscribers never see the inner
            // connection as sender; the lambda reads the event field each time it is invoked,
            // picking up the handlers attached at that moment.
            this.synchronizationContextPerimeter.RaiseInboundEvent(this, () => RequestReceived, requestReceivedEventArgs);
        }

        private void OnDisconnected(object sender, EventArgs eventArgs)
        {
            // The incoming event arguments are dropped and EventArgs.Empty is raised instead, with
            // this wrapper as sender.
            this.synchronizationContextPerimeter.RaiseInboundEvent(this, () => Disconnected, EventArgs.Empty);
        }
    }
}
