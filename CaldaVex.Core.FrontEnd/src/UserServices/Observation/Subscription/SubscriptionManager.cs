using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Thin facade over the provider's current subscription: every call re-reads
    /// subscriptionProvider.Subscription, so a subscription replaced by UpdateSubscription takes
    /// effect on the next call without rebuilding this manager.
    /// </summary>
    internal sealed class SubscriptionManager : ISubscriptionManager
    {
        private readonly ISubscriptionProvider subscriptionProvider;

        public SubscriptionManager(ISubscriptionProvider subscriptionProvider)
        {
            this.subscriptionProvider = subscriptionProvider;
        }
        
        /// <summary>
        /// Reports whether the whole composite subscription, as currently built by the provider,
        /// considers itself synchronized.
        /// </summary>
        public bool IsSynchronized
        {
            get { return subscriptionProvider.Subscription.IsSynchronized; }
        }
        
        public IEnumerable<IPersistentResponse> FlushHashtagsChangedResponses(
            string conversationId)
        {
            // Identifier arguments are checked here before delegating, so a null fails at this
            // boundary rather than deeper inside a subscription.
            conversationId.NotNull("conversationId");

            return subscriptionProvider.Subscription.FlushHashtagsChangedResponses(conversationId);
        }
                
        public IEnumerable<IPersistentResponse> FlushMessagesChangedResponses(string conversationId)
        {
            conversationId.NotNull("conversationId");

            return subscriptionProvider.Subscription.FlushMessagesChangedResponses(conversationId);
        }
        
        public IEnumerable<IPersistentResponse> FlushPrivateStateChangedResponses(string chatId)
        {
            chatId.NotNull("chatId");

            return subscriptionProvider.Subscription.FlushPrivateChatStateChangedResponses(chatId);
        }
        
        public IEnumerable<IPersistentResponse> FlushDesktopContactsChangedResponses()
        {
            return subscriptionProvider.Subscription.FlushDesktopContactsChangedResponses();
        }
        
        /// <summary>
        /// Generate methods build responses from an incoming directory-list event, while Flush
        /// methods hand back responses already pending for the given key.
        /// </summary>
        public IEnumerable<IPersistentResponse> GenerateGroupDirectoryListResponses(
            GroupDirectoryListEvent groupDirectoryListEvent)
        {
            groupDirectoryListEvent.NotNull("groupDirectoryListEvent");

            return subscriptionProvider.Subscription.GenerateGroupDirectoryListResponses(groupDirectoryListEvent);
        }
        
        public IEnumerable<IPersistentResponse> GenerateUserDirectoryListResponses(
            UserDirectoryListEvent userDirectoryListEvent)
        {
            userDirectoryListEvent.NotNull("userDirectoryListEvent");

            return subscriptionProvider.Subscription.GenerateUserDirectoryListResponses(userDirectoryListEvent);
        }
        
        public IEnumerable<IPersistentResponse> FlushGroupAliasUpdatedResponses(string groupId)
        {
            groupId.NotNull("groupId");

            return subscriptionProvider.Subscription.FlushGroupAliasUpdatedResponses(groupId);
        }
        
        public IEnumerable<IPersistentResponse> FlushGroupUpdatedResponses(string groupId)
        {
            groupId.NotNull("groupId");

            return subscriptionProvider.Subscription.FlushGroupUpdatedResponses(groupId);
        }
        
        public IEnumerable<IPersistentResponse> FlushGroupParticipantsUpdatedResponses(
            string groupId)
        {
            groupId.NotNull("groupId");

            return subscriptionProvider.Subscription.FlushGroupParticipantsUpdatedResponses(groupId);
        }
        
        public IEnumerable<IPersistentResponse> FlushHistorySearchResponseMetadata(
            HistorySearchResponse historySearchResponse)
        {
            historySearchResponse.NotNull("historySearchResponse");

            return subscriptionProvider.Subscription.FlushHistorySearchResponseMetadata(historySearchResponse);
        }
        
        public IEnumerable<IPersistentResponse> FlushDesktopGroupsUpdatedResponses()
        {
            return subscriptionProvider.Subscription.FlushDesktopGroupsUpdatedResponses();
        }
        
        public IEnumerable<IPersistentResponse> FlushUserUpdatedResponses(string userId)
        {
            userId.NotNull("userId");

            return subscriptionProvider.Subscription.FlushUserUpdatedResponses(userId);
        }
        
        /// <summary>
        /// Lets the caller ask the active subscription whether a history search result for this
        /// search id should be sent again.
        /// </summary>
        public bool ShouldResendHistoryResponse(string searchId)
        {
            searchId.NotNull("searchId");

            return subscriptionProvider.Subscription.ShouldResendHistoryResponse(searchId);
        }
        
        public bool ShouldResendGroupDirectoryResponse()
        {
            return subscriptionProvider.Subscription.ShouldResendGroupDirectoryResponse();
        }
        
        public bool ShouldResendUserDirectoryResponse()
        {
            return subscriptionProvider.Subscription.ShouldResendUserDirectoryResponse();
        }
        
        public IEnumerable<IPersistentResponse> FlushAddInChangedResponses()
        {
            return subscriptionProvider.Subscription.FlushAddInChangedResponses();
        }
        
        public IEnumerable<IPersistentResponse> FlushClientStatePreferencesChangedResponses()
        {
            return subscriptionProvider.Subscription.FlushClientStatePreferencesChangedResponses();
        }
        
        /// <summary>
        /// Unlike most keyed methods here, this one and the filter, summary and composing methods
        /// pass their id through unchecked, so a null reaches the subscription as it stands.
        /// </summary>
        public IEnumerable<IPersistentResponse> FlushConversationMessagesHistoryStateChangedResponses(string conversationId)
        {
            return subscriptionProvider.Subscription.FlushConversationHistoryStateChangedResponses(conversationId);
        }
        
        public IEnumerable<IPersistentResponse> FlushFilterMessagesChangedResponses(string filterId)
        {
            return subscriptionProvider.Subscription.FlushFilterMessagesChangedResponses(filterId);
        }
        
        public IEnumerable<IPersistentResponse> FlushFilterUnreadCountChangedResponses(string filterId)
        {
            return subscriptionProvider.Subscription.FlushFilterUnreadCountChangedResponses(filterId);
        }
        
        /// <summary>
        /// The parameterless overload flushes device-wide unread counts; the overload below flushes
        /// one conversation's counts and rejects a null id.
        /// </summary>
        public IEnumerable<IPersistentResponse> FlushUnreadCountChangedResponses()
        {
            return subscriptionProvider.Subscription.FlushUnreadCountChangedResponses();
        }
        
        public IEnumerable<IPersistentResponse> FlushUnreadCountChangedResponses(string conversationId)
        {
            conversationId.NotNull("conversationId");

            return subscriptionProvider.Subscription.FlushUnreadCountChangedResponses(conversationId);
        }
        
        public IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            return subscriptionProvider.Subscription.FlushSynchronizationResponses();
        }
        
        public IEnumerable<IPersistentResponse> FlushNotificationPreferencesUpdateResponses()
        {
            return subscriptionProvider.Subscription.FlushNotificationPreferencesUpdateResponses();
        }
        
        public IEnumerable<IPersistentResponse> FlushConversationMessageSummaryUpdateResponses(string conversationId)
        {
            return subscriptionProvider.Subscription.FlushConversationMessageSummaryUpdateResponses(conversationId);
        }
        
        public IEnumerable<IPersistentResponse> FlushConversationComposingStateUpdateResponses(string conversationId)
        {
            return subscriptionProvider.Subscription.FlushConversationComposingStateUpdateResponses(conversationId);
        }
        
        public IEnumerable<IPersistentResponse> FlushContactsUpdateResponse()
        {
            return subscriptionProvider.Subscription.FlushContactsUpdateResponses();
        }
        
        /// <summary>
        /// Multiparty ids are checked with NotNullOrEmpty, so an empty string is rejected here as
        /// well as null, unlike the other ids in this class.
        /// </summary>
        public IEnumerable<IPersistentResponse> FlushMultipartyUpdateResponses(string multipartyId)
        {
            multipartyId.NotNullOrEmpty("multipartyId");

            return subscriptionProvider.Subscription.FlushMultipartyChatUpdatedResponses(multipartyId);
        }

        public IEnumerable<IPersistentResponse> FlushMultipartyChatParticipantsUpdatedResponses(
            string multipartyChatId)
        {
            multipartyChatId.NotNullOrEmpty("multipartyChatId");

            return subscriptionProvider.Subscription.FlushMultipartyChatParticipantsUpdatedResponses(multipartyChatId);
        }
        
        public IEnumerable<IPersistentResponse> FlushCallUpdatedResponses()
        {
            return subscriptionProvider.Subscription.FlushCallsUpdatedResponses();
        }
        
        public IEnumerable<IPersistentResponse> FlushSessionConfigurationUpdatedResponses()
        {
            return subscriptionProvider.Subscription.FlushSessionConfigurationUpdatedResponses();
        }
    }
}
