using System;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Monitoring;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Bundles performance counters associated with UCMA core interfaces together in one place.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The constructor sets every property to an instance of <see cref="EmptyCounter"/>, so only the properties of
    /// interest need to be set before using with the rest of the UCMA connector infrastructure. This class exhibits
    /// the "Null Object" or "do nothing" pattern so that clients may use it without checking for null.
    /// </para>
    /// <para>
    /// This class also implements the <see cref="IDisposable"/> interface. Once finished with, objects of this type
    /// should be disposed. Disposing such an object will dispose all performance counters.
    /// </para>
    /// </remarks>
    public sealed class PerformanceCounterBundle : IDisposable
    {
        /// <summary>
        /// Every property starts out pointing at this one shared instance, so a bundle that never
        /// sets a counter hands the same object to every caller. Replacing a property swaps only
        /// that slot, and the others keep the shared default.
        /// </summary>
        private static readonly ICounter DefaultCounter = EmptyCounter.Counter;

        /// <summary>
        /// The flag makes Dispose idempotent: only the first call gets past TrySet and releases
        /// counters, and later calls return at once.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag(typeof(PerformanceCounterBundle).Name);

        /// <summary>
        /// Creates an instance of a <see cref="PerformanceCounterBundle"/> in its default state.
        /// </summary>
        public PerformanceCounterBundle()
        {
            // Each property starts as the shared empty counter so callers never need to check for
            // null. A property left unassigned here would be null, and the matching Dispose call
            // below would throw a NullReferenceException.
            BytesDownloadedCounter = DefaultCounter;
            BytesUploadedCounter = DefaultCounter;
            FileDownloadsCounter = DefaultCounter;
            FileUploadsCounter = DefaultCounter;
            GroupIdLookupsCounter = DefaultCounter;
            GroupMessagesReceivedCounter = DefaultCounter;
            GroupMessagesSentCounter = DefaultCounter;
            GroupMetadataUpdatesCounter = DefaultCounter;
            GroupSearchesCounter = DefaultCounter;
            HistorySearchesCounter = DefaultCounter;
            PrivateMessagesReceivedCounter = DefaultCounter;
            PrivateMessagesSentCounter = DefaultCounter;
            PrivateMessagingCallsCounter = DefaultCounter;
            JoinedGroupsCounter = DefaultCounter;
            LocalPrivateComposingStateChangesCounter = DefaultCounter;
            LocalGroupJoinsCounter = DefaultCounter;
            LocalGroupLeavesCounter = DefaultCounter;
            PreferencesSavesCounter = DefaultCounter;
            RemotePrivateComposingStateChangesCounter = DefaultCounter;
            RemoteGroupJoinsCounter = DefaultCounter;
            RemoteGroupLeavesCounter = DefaultCounter;
            UserSearchesCounter = DefaultCounter;
            ActivePresenceSubscriptionsCounter = DefaultCounter;
            PresenceSubscriptionsCounter = DefaultCounter;
            UserMetadataUpdatesCounter = DefaultCounter;
            UserInfoRequestsCounter = DefaultCounter;
            // The conversation history counters split into plain counts and timing groups. Each
            // timing group has a "Last" value, an "Average" value and a "Base" partner, and the
            // average and its base are meant to be set together.
            ConversationHistoryMessagesBufferedCounter = DefaultCounter;
            ConversationHistoryMessagesArchivedCounter = DefaultCounter;
            ConversationHistoryItemsCreatedCounter = DefaultCounter;
            MissedConversationItemsCreatedCounter = DefaultCounter;
            ConversationHistoryItemSearchesCounter = DefaultCounter;
            ConversationHistoryItemFetchesCounter = DefaultCounter;
            MultipartyConversationsCounter = DefaultCounter;
            MultipartyMessagesReceivedCounter = DefaultCounter;
            MultipartyMessagesSentCounter = DefaultCounter;
            MultipartyJoinsCounter = DefaultCounter;
            MultipartyLeavesCounter = DefaultCounter;
            RemoteMultipartyJoinsCounter = DefaultCounter;
            RemoteMultipartyLeavesCounter = DefaultCounter;
            LocalMultipartyComposingStateChangesCounter = DefaultCounter;
            RemoteMultipartyComposingStateChangesCounter = DefaultCounter;
            MultipartyInvitationsSentCounter = DefaultCounter;
            MultipartyCreationsCounter = DefaultCounter;
            LocalMultipartyEscalationsCounter = DefaultCounter;
            RemoteMultipartyEscalationsCounter = DefaultCounter;
            MultipartyInvitationsReceivedCounter = DefaultCounter;
            MultipartyInvitationJoinsCounter = DefaultCounter;
            // The archive timing counters come as a triple: the last time, the average time and
            // its base. Assigning only the average without the base leaves the base as the empty
            // counter.
            LastConversationHistoryArchiveOperationTimeMillisecondsCounter = DefaultCounter;
            AverageConversationHistoryArchiveOperationTimeMillisecondsCounter = DefaultCounter;
            AverageConversationHistoryArchiveOperationTimeMillisecondsBaseCounter = DefaultCounter;
            ConversationHistoryArchiveOperationsCounter = DefaultCounter;
            FailedConversationHistoryArchiveOperationsCounter = DefaultCounter;
            // The load timing counters form the same triple as the archive timing counters above.
            LastConversationHistoryLoadTimeMillisecondsCounter = DefaultCounter;
            AverageConversationHistoryLoadTimeMillisecondsCounter = DefaultCounter;
            AverageConversationHistoryLoadTimeMillisecondsBaseCounter = DefaultCounter;
            ConversationHistoryLoadOperationsCounter = DefaultCounter;
            FailedConversationHistoryLoadOperationsCounter = DefaultCounter;
            // The Exchange Web Services counters form a group of count, failure count and a timing
            // triple. A counter added to any group must be defaulted here and disposed in Dispose,
            // or it stays null and is never released.
            ExchangeWebServicesCallsCounter = DefaultCounter;
            FailedExchangeWebServiceCallsCounter = DefaultCounter;
            LastExchangeWebServiceCallTimeMillisecondsCounter = DefaultCounter;
            AverageExchangeWebServiceCallTimeMillisecondsCounter = DefaultCounter;
            AverageExchangeWebServiceCallTimeMillisecondsBaseCounter = DefaultCounter;
            // This last assignment closes the list. Every property declared below has a matching
            // default here and a matching call in Dispose, and a new property needs both.
            ActivePersistentChatEndpointsCounter = DefaultCounter;
        }

        /// <summary>
        /// Gets or sets the performance counter to use for the active persistent chat endpoints count metric.
        /// </summary>
        public ICounter ActivePersistentChatEndpointsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the group messages received count metric.
        /// </summary>
        public ICounter GroupMessagesReceivedCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the group messages sent count metric.
        /// </summary>
        public ICounter GroupMessagesSentCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the remote group joins count metric.
        /// </summary>
        public ICounter RemoteGroupJoinsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the remote group leaves count metric.
        /// </summary>
        public ICounter RemoteGroupLeavesCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the group metadata updates count metric.
        /// </summary>
        public ICounter GroupMetadataUpdatesCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the group ID lookups count metric.
        /// </summary>
        public ICounter GroupIdLookupsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the current joined groups count metric.
        /// </summary>
        public ICounter JoinedGroupsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the local group joins count metric.
        /// </summary>
        public ICounter LocalGroupJoinsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the local group leaves count metric.
        /// </summary>
        public ICounter LocalGroupLeavesCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the private messaging calls count metric.
        /// </summary>
        public ICounter PrivateMessagingCallsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the private messages sent
        /// count metric.
        /// </summary>
        public ICounter PrivateMessagesSentCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the private messages received
        /// count metric.
        /// </summary>
        public ICounter PrivateMessagesReceivedCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the local private composing
        /// state changes count metric.
        /// </summary>
        public ICounter LocalPrivateComposingStateChangesCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the remote private composing
        /// state changes count metric.
        /// </summary>
        public ICounter RemotePrivateComposingStateChangesCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the file uploads
        /// count metric.
        /// </summary>
        public ICounter FileUploadsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the bytes uploaded
        /// count metric.
        /// </summary>
        public ICounter BytesUploadedCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the file downloads
        /// count metric.
        /// </summary>
        public ICounter FileDownloadsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the bytes downloaded
        /// count metric.
        /// </summary>
        public ICounter BytesDownloadedCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the user searches count
        /// count metric.
        /// </summary>
        public ICounter UserSearchesCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the group searches count
        /// count metric.
        /// </summary>
        public ICounter GroupSearchesCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the history searches count
        /// count metric.
        /// </summary>
        public ICounter HistorySearchesCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the preferences saves
        /// count metric.
        /// </summary>
        public ICounter PreferencesSavesCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the active presence
        /// subscriptions count metric.
        /// </summary>
        public ICounter ActivePresenceSubscriptionsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the presence
        /// subscription count metric.
        /// </summary>
        public ICounter PresenceSubscriptionsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the user metadata updates
        /// count metric.
        /// </summary>
        public ICounter UserMetadataUpdatesCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the user info requests
        /// count metric.
        /// </summary>
        public ICounter UserInfoRequestsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the conversation history messages buffered
        /// count metric.
        /// </summary>
        public ICounter ConversationHistoryMessagesBufferedCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the conversation history messages archived
        /// count metric.
        /// </summary>
        public ICounter ConversationHistoryMessagesArchivedCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the conversation history items created
        /// count metric.
        /// </summary>
        public ICounter ConversationHistoryItemsCreatedCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the missed conversation history items created
        /// count metric.
        /// </summary>
        public ICounter MissedConversationItemsCreatedCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the conversation history item searches
        /// count metric.
        /// </summary>
        public ICounter ConversationHistoryItemSearchesCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the conversation history item fetches
        /// count metric.
        /// </summary>
        public ICounter ConversationHistoryItemFetchesCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the multiparty conversation
        /// count metric.
        /// </summary>
        public ICounter MultipartyConversationsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the multiparty messages received
        /// count metric.
        /// </summary>
        public ICounter MultipartyMessagesReceivedCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the multiparty messages sent
        /// count metric.
        /// </summary>
        public ICounter MultipartyMessagesSentCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the multiparty joins
        /// count metric.
        /// </summary>
        public ICounter MultipartyJoinsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the multiparty leaves
        /// count metric.
        /// </summary>
        public ICounter MultipartyLeavesCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the remote multiparty joins
        /// count metric.
        /// </summary>
        public ICounter RemoteMultipartyJoinsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the remote multiparty leaves
        /// count metric.
        /// </summary>
        public ICounter RemoteMultipartyLeavesCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the local multiparty composing state changes
        /// count metric.
        /// </summary>
        public ICounter LocalMultipartyComposingStateChangesCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the remote multiparty composing state changes
        /// count metric.
        /// </summary>
        public ICounter RemoteMultipartyComposingStateChangesCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the multiparty invitations sent
        /// count metric.
        /// </summary>
        public ICounter MultipartyInvitationsSentCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the multiparty creation
        /// count metric.
        /// </summary>
        public ICounter MultipartyCreationsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the local multiparty escalations
        /// count metric.
        /// </summary>
        public ICounter LocalMultipartyEscalationsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the remote multiparty escalations
        /// count metric.
        /// </summary>
        public ICounter RemoteMultipartyEscalationsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the multiparty invitations received
        /// count metric.
        /// </summary>
        public ICounter MultipartyInvitationsReceivedCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the multiparty invitation joins
        /// count metric.
        /// </summary>
        public ICounter MultipartyInvitationJoinsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the last Exchange Web Service
        /// call time in milliseconds metric.
        /// </summary>
        public ICounter LastExchangeWebServiceCallTimeMillisecondsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the average Exchange Web Service
        /// call time in milliseconds metric.
        /// </summary>
        public ICounter AverageExchangeWebServiceCallTimeMillisecondsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the base counter of the average
        /// Exchange Web Service call time in milliseconds metric.
        /// </summary>
        public ICounter AverageExchangeWebServiceCallTimeMillisecondsBaseCounter { get; set; }

        /// <summary>
        /// Gets the performance counter to use for the last conversation history
        /// archive operation time in milliseconds metric.
        /// </summary>
        public ICounter LastConversationHistoryArchiveOperationTimeMillisecondsCounter { get; set; }

        /// <summary>
        /// Gets the performance counter to use for the average conversation history
        /// archive operation time in milliseconds metric.
        /// </summary>
        public ICounter AverageConversationHistoryArchiveOperationTimeMillisecondsCounter { get; set; }

        /// <summary>
        /// Gets the performance counter to use for the base counter of the average
        /// conversation history archive operation time in milliseconds metric.
        /// </summary>
        public ICounter AverageConversationHistoryArchiveOperationTimeMillisecondsBaseCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the conversation history
        /// archive operations count metric.
        /// </summary>
        public ICounter ConversationHistoryArchiveOperationsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the failed conversation history
        /// archive operations count metric.
        /// </summary>
        public ICounter FailedConversationHistoryArchiveOperationsCounter { get; set; }

        /// <summary>
        /// Gets the performance counter to use for the last conversation history
        /// load time in milliseconds metric.
        /// </summary>
        public ICounter LastConversationHistoryLoadTimeMillisecondsCounter { get; set; }

        /// <summary>
        /// Gets the performance counter to use for the average conversation history
        /// load time in milliseconds metric.
        /// </summary>
        public ICounter AverageConversationHistoryLoadTimeMillisecondsCounter { get; set; }

        /// <summary>
        /// Gets the performance counter to use for the base counter of the average
        /// conversation history load time in milliseconds metric.
        /// </summary>
        public ICounter AverageConversationHistoryLoadTimeMillisecondsBaseCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the conversation history
        /// load operations count metric.
        /// </summary>
        public ICounter ConversationHistoryLoadOperationsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the failed conversation history
        /// load operations count metric.
        /// </summary>
        public ICounter FailedConversationHistoryLoadOperationsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the Exchange Web Services
        /// calls count metric.
        /// </summary>
        public ICounter ExchangeWebServicesCallsCounter { get; set; }

        /// <summary>
        /// Gets or sets the performance counter to use for the failed Exchange Web Service
        /// calls count metric.
        /// </summary>
        public ICounter FailedExchangeWebServiceCallsCounter { get; set; }

        /// <summary>
        /// Disposes this <see cref="PerformanceCounterBundle"/> instance.
        /// </summary>
        public void Dispose()
        {
            // TrySet succeeds only once, so a second Dispose call, or one racing with the first,
            // takes the early return and no counter is disposed twice.
            if (!disposalFlag.TrySet())
            {
                return;
            }

            // Clean up performance counters.
            BytesDownloadedCounter.Dispose();
            // The shared empty counter is disposed once for every property still holding it, so
            // its Dispose has to tolerate repeated calls. Disposing a real counter here also
            // disposes it for anyone else holding a reference to it.
            BytesUploadedCounter.Dispose();
            FileDownloadsCounter.Dispose();
            FileUploadsCounter.Dispose();
            GroupIdLookupsCounter.Dispose();
            GroupMessagesReceivedCounter.Dispose();
            GroupMessagesSentCounter.Dispose();
            GroupMetadataUpdatesCounter.Dispose();
            GroupSearchesCounter.Dispose();
            HistorySearchesCounter.Dispose();
            PrivateMessagesReceivedCounter.Dispose();
            PrivateMessagesSentCounter.Dispose();
            PrivateMessagingCallsCounter.Dispose();
            JoinedGroupsCounter.Dispose();
            LocalPrivateComposingStateChangesCounter.Dispose();
            LocalGroupJoinsCounter.Dispose();
            LocalGroupLeavesCounter.Dispose();
            PreferencesSavesCounter.Dispose();
            RemotePrivateComposingStateChangesCounter.Dispose();
            RemoteGroupJoinsCounter.Dispose();
            RemoteGroupLeavesCounter.Dispose();
            UserSearchesCounter.Dispose();
            ActivePresenceSubscriptionsCounter.Dispose();
            PresenceSubscriptionsCounter.Dispose();
            UserMetadataUpdatesCounter.Dispose();
            UserInfoRequestsCounter.Dispose();
            ConversationHistoryMessagesBufferedCounter.Dispose();
            ConversationHistoryMessagesArchivedCounter.Dispose();
            ConversationHistoryItemsCreatedCounter.Dispose();
            MissedConversationItemsCreatedCounter.Dispose();
            // The order differs from the constructor, but each property is disposed exactly once.
            // The order matters only if two properties hold the same counter.
            ConversationHistoryItemFetchesCounter.Dispose();
            ConversationHistoryItemSearchesCounter.Dispose();
            MultipartyConversationsCounter.Dispose();
            MultipartyMessagesReceivedCounter.Dispose();
            MultipartyMessagesSentCounter.Dispose();
            MultipartyJoinsCounter.Dispose();
            MultipartyLeavesCounter.Dispose();
            RemoteMultipartyJoinsCounter.Dispose();
            RemoteMultipartyLeavesCounter.Dispose();
            LocalMultipartyComposingStateChangesCounter.Dispose();
            RemoteMultipartyComposingStateChangesCounter.Dispose();
            MultipartyInvitationsSentCounter.Dispose();
            MultipartyCreationsCounter.Dispose();
            LocalMultipartyEscalationsCounter.Dispose();
            RemoteMultipartyEscalationsCounter.Dispose();
            MultipartyInvitationsReceivedCounter.Dispose();
            MultipartyInvitationJoinsCounter.Dispose();
            // The timing triples are disposed together with their count counters, so a partly
            // assigned triple still has every slot released.
            LastConversationHistoryArchiveOperationTimeMillisecondsCounter.Dispose();
            AverageConversationHistoryArchiveOperationTimeMillisecondsCounter.Dispose();
            AverageConversationHistoryArchiveOperationTimeMillisecondsBaseCounter.Dispose();
            ConversationHistoryArchiveOperationsCounter.Dispose();
            FailedConversationHistoryArchiveOperationsCounter.Dispose();
            LastConversationHistoryLoadTimeMillisecondsCounter.Dispose();
            AverageConversationHistoryLoadTimeMillisecondsCounter.Dispose();
            AverageConversationHistoryLoadTimeMillisecondsBaseCounter.Dispose();
            ConversationHistoryLoadOperationsCounter.Dispose();
            FailedConversationHistoryLoadOperationsCounter.Dispose();
            ExchangeWebServicesCallsCounter.Dispose();
            FailedExchangeWebServiceCallsCounter.Dispose();
            LastExchangeWebServiceCallTimeMillisecondsCounter.Dispose();
            AverageExchangeWebServiceCallTimeMillisecondsCounter.Dispose();
            AverageExchangeWebServiceCallTimeMillisecondsBaseCounter.Dispose();
        }
    }
}
