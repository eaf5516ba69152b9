/*
 * Wraps a UCMA persistent chat endpoint behind the group chat endpoint interface, adapting its
 * Begin/End calls to tasks and its types to wrapped ones. The constructor subscribes to the
 * endpoint's connection-state and invitation events. Each event is handed to the execution
 * context, which runs a method that converts the arguments and raises the matching wrapped event.
 * GroupChatServices stays null until EstablishAsync succeeds. UnregisterEventHandlers detaches the
 * two subscriptions; TerminateAsync leaves them attached.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Common.Concurrency.Tap;
    using Common.Runtime;
    using Common.Utilities;
    using Microsoft.Rtc.Collaboration.PersistentChat;
    using Ucma.Wrappers.Collaboration.PersistentChat;
    using Ucma.Wrappers.Utilities;
    using Utilities;

    internal sealed class WrappedPersistentChatEndpoint : IUnwrappableGroupChatEndpoint<PersistentChatEndpoint>
    {
        private readonly IExecutionContext executionContext;

        internal WrappedPersistentChatEndpoint(
            Uri lookupServerAddress,
            PersistentChatEndpoint persistentChatEndpoint,
            IExecutionContext executionContext)
        {
            AssertionHelper.NotNull(lookupServerAddress, "lookupServerAddress");
            AssertionHelper.NotNull(persistentChatEndpoint, "persistentChatEndpoint");
            AssertionHelper.NotNull(executionContext, "executionContext");

            this.GroupChatEndpoint = persistentChatEndpoint;
            this.executionContext = executionContext;
            this.LookupServerAddress = lookupServerAddress;

            this.ChatRoomSummaryResolver = new ChatRoomSummaryResolver(persistentChatEndpoint);

            // These subscriptions keep this wrapper reachable for as long as the endpoint lives.
            // UnregisterEventHandlers is the only place that removes them.
            this.GroupChatEndpoint.ConnectionStateChanged += this.OnConnectionStateChanged;
            this.GroupChatEndpoint.ChatRoomInvitationReceived += this.OnChatRoomInvitationReceived;
        }

        public event EventHandler<WrappedGroupChatEndpointStateChangedEventArgs> StateChanged;

        public event EventHandler<WrappedChatRoomInvitationEventArgs> ChatRoomInvitationReceived;

        public PersistentChatEndpoint GroupChatEndpoint { get; }

        public WrappedGroupChatEndpointState State
        {
            get
            {
                // This value is read from the endpoint on each access rather than cached from
                // StateChanged events.
                return this.GroupChatEndpoint.State.ToWrapped();
            }
        }

        public IWrappedGroupChatServices GroupChatServices { get; private set; }

        public IWrappedChatRoomSummaryResolver ChatRoomSummaryResolver { get; }

        public Uri LookupServerAddress { get; }

        public async Task<ReadOnlyCollection<WrappedChatRoomSnapshot>> BrowseChatRoomsByCriteriaAsync(
        string criteria, bool searchDescription, object state)
        {
            // FromAsyncOperation adapts the Begin/End pair. The third flag passed to
            // BeginBrowseChatRooms is always false here; only criteria and searchDescription vary.
            var chatRoomSnapshots = await FromAsyncOperation.Start(
                (callback, userState) => this.GroupChatEndpoint.BeginBrowseChatRooms(
                                            criteria, searchDescription, false, callback, null),
                this.GroupChatEndpoint.EndBrowseChatRooms);

            // The snapshots are converted eagerly into a list, so enumerating the returned
            // collection does not run ToWrapped again.
            return new ReadOnlyCollection<WrappedChatRoomSnapshot>(chatRoomSnapshots.Select(chatRoomSnapshot => chatRoomSnapshot.ToWrapped()).ToList());
        }

        public async Task EstablishAsync()
        {
            // If establishing fails, the wrapped exception propagates before the next line runs,
            // which leaves GroupChatServices unset.
            await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(this.EstablishInternalAsync);
            // The services object is read from the endpoint only after establishment has
            // completed.
            this.GroupChatServices = new WrappedPersistentChatServices(this.GroupChatEndpoint.PersistentChatServices);
        }

        public Task TerminateAsync()
        {
            // Unlike EstablishAsync, this call is not routed through ExceptionWrappingHelper, so
            // its failures reach the caller as UCMA exceptions.
            return Task.Factory.FromAsync(this.GroupChatEndpoint.BeginTerminate, this.GroupChatEndpoint.EndTerminate, null);
        }

        public IWrappedChatRoomSession CreateChatRoomSession()
        {
            // Each call builds a new ChatRoomSession on this endpoint, and the session shares this
            // wrapper's execution context.
            return new WrappedChatRoomSession(new ChatRoomSession(this.GroupChatEndpoint), this.executionContext);
        }

        public Task<WrappedGetFileTokenReply> GetFileTokenAsync(
            Uri chatRoomUri, string fileName, WrappedGetFileTokenCommandType type)
        {
            AssertionHelper.NotNull(chatRoomUri, "chatRoomUri");
            AssertionHelper.NotNull(fileName, "fileName");

            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(
                () =>
                { 
                    // As with user search, ProcessAsync is not awaited; the returned task is the
                    // operation's Promise.
                    var ucmaOperation = new GetFileTokenAsyncOperation(chatRoomUri, fileName, type, this.GroupChatEndpoint);

                    ucmaOperation.ProcessAsync();
                    return ucmaOperation.Promise;
                });
        }

        public void UnregisterEventHandlers()
        {
            this.GroupChatEndpoint.ConnectionStateChanged -= this.OnConnectionStateChanged;
            this.GroupChatEndpoint.ChatRoomInvitationReceived -= this.OnChatRoomInvitationReceived;
        }

        private Task EstablishInternalAsync()
        {
            return Task.Factory.FromAsync(this.GroupChatEndpoint.BeginEstablish, this.GroupChatEndpoint.EndEstablish, null);
        }

        private void OnConnectionStateChanged(object sender, PersistentChatEndpointStateChangedEventArgs persistentChatEndpointStateChangedEventArgs)
        {
            // The handler only hands off work. Converting the arguments and raising StateChanged
            // both happen in RaiseStateChanged, so subscribers are called through the execution
            // context.
            this.executionContext.Run(this.RaiseStateChanged, persistentChatEndpointStateChangedEventArgs);
        }

        private void OnChatRoomInvitationReceived(object sender, ChatRoomInvitationEventArgs chatRoomInvitationEventArgs)
        {
            this.executionContext.Run(this.RaiseChatRoomInvitationReceived, chatRoomInvitationEventArgs);
        }

        private void RaiseStateChanged(PersistentChatEndpointStateChangedEventArgs pcescea)
        {
            // SafeRaise receives the event field by reference, together with arguments converted
            // to their wrapped form just before raising.
            EventUtilities.SafeRaise(this, ref this.StateChanged, pcescea.ToWrappedEventArgs());
        }

        private void RaiseChatRoomInvitationReceived(ChatRoomInvitationEventArgs eventArgs)
        {
            EventUtilities.SafeRaise(this, ref this.ChatRoomInvitationReceived, eventArgs.ToWrappedEventArgs());
        }
    }
}
