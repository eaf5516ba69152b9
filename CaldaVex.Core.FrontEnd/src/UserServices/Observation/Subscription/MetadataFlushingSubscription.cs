using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using CaldaVex.Core.FrontEnd.UserServices.Delta;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using System;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// A subscription wrapper which cascades all metadata update responses (except history responses).
    /// </summary>
    internal sealed class MetadataFlushingSubscription : ISubscription
    {
        /// <summary>
        /// Every other subscription is reached only through this instance, so its synchronization
        /// state and its equality are the ones reported here.
        /// </summary>
        private readonly ISubscription wrappedSubscription;
        private readonly ISessionModel sessionModel;
        private readonly IUserInfoManager userInfoManager;
        private readonly IPersistentResponseGenerator responseGenerator;

        public MetadataFlushingSubscription(ISubscription wrappedSubscription, ISessionModel sessionModel, IUserInfoManager userInfoManager, IPersistentResponseGenerator responseGenerator)
        {
            AssertionHelper.NotNull(wrappedSubscription, "wrappedSubscription");
            AssertionHelper.NotNull(userInfoManager, "userInfoManager");
            AssertionHelper.NotNull(sessionModel, "sessionModel");
            AssertionHelper.NotNull(responseGenerator, "responseGenerator");

            this.wrappedSubscription = wrappedSubscription;
            this.sessionModel = sessionModel;
            this.userInfoManager = userInfoManager;
            this.responseGenerator = responseGenerator;
        }
        
        public bool IsSynchronized
        {
            get
            {
                return wrappedSubscription.IsSynchronized;
            }
        }

        /// <summary>
        /// The unread-count, synchronization, filter, message, private chat state and history state
        /// flushes go through ConcatenateMetadataResponses; the remaining flushes are passed
        /// through unchanged.
        /// </summary>
        public IEnumerable<IPersistentResponse> FlushUnreadCountChangedResponses(string conversationId)
        {
            IEnumerable<IPersistentResponse> responses = wrappedSubscription.FlushUnreadCountChangedResponses(conversationId);
            return ConcatenateMetadataResponses(responses);
        }

        public IEnumerable<IPersistentResponse> FlushUnreadCountChangedResponses()
        {
            IEnumerable<IPersistentResponse> responses = wrappedSubscription.FlushUnreadCountChangedResponses();
            return ConcatenateMetadataResponses(responses);
        }

        public IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            IEnumerable<IPersistentResponse> responses = wrappedSubscription.FlushSynchronizationResponses();
            return ConcatenateMetadataResponses(responses);
        }

        public IEnumerable<IPersistentResponse> FlushFilterMessagesChangedResponses(string filterId)
        {
            IEnumerable<IPersistentResponse> responses = wrappedSubscription.FlushFilterMessagesChangedResponses(filterId);
            return ConcatenateMetadataResponses(responses);
        }

        public IEnumerable<IPersistentResponse> FlushFilterUnreadCountChangedResponses(string filterId)
        {
            IEnumerable<IPersistentResponse> responses = wrappedSubscription.FlushFilterUnreadCountChangedResponses(filterId);
            return ConcatenateMetadataResponses(responses);
        }

        public IEnumerable<IPersistentResponse> FlushMessagesChangedResponses(string conversationId)
        {
            IEnumerable<IPersistentResponse> responses = wrappedSubscription.FlushMessagesChangedResponses(conversationId);
            return ConcatenateMetadataResponses(responses);
        }

        public IEnumerable<IPersistentResponse> FlushPrivateChatStateChangedResponses(string chatId)
        {
            IEnumerable<IPersistentResponse> responses = wrappedSubscription.FlushPrivateChatStateChangedResponses(chatId);
            return ConcatenateMetadataResponses(responses);
        }

        public IEnumerable<IPersistentResponse> FlushConversationHistoryStateChangedResponses(string conversationId)
        {
            IEnumerable<IPersistentResponse> responses = wrappedSubscription.FlushConversationHistoryStateChangedResponses(conversationId);
            return ConcatenateMetadataResponses(responses);
        }

        public IEnumerable<IPersistentResponse> FlushAddInChangedResponses()
        {
            return wrappedSubscription.FlushAddInChangedResponses();
        }

        public IEnumerable<IPersistentResponse> FlushConversationMessageSummaryUpdateResponses(string chatId)
        {
            return wrappedSubscription.FlushConversationMessageSummaryUpdateResponses(chatId);
        }

        public IEnumerable<IPersistentResponse> FlushClientStatePreferencesChangedResponses()
        {
            return wrappedSubscription.FlushClientStatePreferencesChangedResponses();
        }

        public IEnumerable<IPersistentResponse> FlushHashtagsChangedResponses(string conversationId)
        {
            return wrappedSubscription.FlushHashtagsChangedResponses(conversationId);
        }

        public IEnumerable<IPersistentResponse> FlushDesktopContactsChangedResponses()
        {
            return wrappedSubscription.FlushDesktopContactsChangedResponses();
        }

        public IEnumerable<IPersistentResponse> GenerateGroupDirectoryListResponses(GroupDirectoryListEvent groupDirectoryListEvent)
        {
            return wrappedSubscription.GenerateGroupDirectoryListResponses(groupDirectoryListEvent);
        }

        public IEnumerable<IPersistentResponse> GenerateUserDirectoryListResponses(UserDirectoryListEvent userDirectoryListEvent)
        {
            return wrappedSubscription.GenerateUserDirectoryListResponses(userDirectoryListEvent);
        }

        public IEnumerable<IPersistentResponse> FlushGroupUpdatedResponses(string groupId)
        {
            return wrappedSubscription.FlushGroupUpdatedResponses(groupId);
        }

        public IEnumerable<IPersistentResponse> FlushGroupAliasUpdatedResponses(string groupId)
        {
            return wrappedSubscription.FlushGroupAliasUpdatedResponses(groupId);
        }

        public IEnumerable<IPersistentResponse> FlushGroupParticipantsUpdatedResponses(string groupId)
        {
            return wrappedSubscription.FlushGroupParticipantsUpdatedResponses(groupId);
        }

        public IEnumerable<IPersistentResponse> FlushHistorySearchResponseMetadata(HistorySearchResponse historySearchResponse)
        {
            return wrappedSubscription.FlushHistorySearchResponseMetadata(historySearchResponse);
        }

        public IEnumerable<IPersistentResponse> FlushDesktopGroupsUpdatedResponses()
        {
            return wrappedSubscription.FlushDesktopGroupsUpdatedResponses();
        }

        public IEnumerable<IPersistentResponse> FlushMultipartyChatParticipantsUpdatedResponses(string multipartyChatId)
        {
            return wrappedSubscription.FlushMultipartyChatParticipantsUpdatedResponses(multipartyChatId);
        }

        public IEnumerable<IPersistentResponse> FlushUserUpdatedResponses(string userId)
        {
            // The wrapped responses are requested before the summary check so the inner
            // subscription flushes even when no metadata is added.
            var wrappedResponses = wrappedSubscription.FlushUserUpdatedResponses(userId);

            // User details are sent ahead of the wrapped responses only when this user sent the
            // last message of a conversation that still has unread messages.
            if (IsUserInCurrentConversationSummaries(userId))
            {
                var metadataResponses = responseGenerator.FlushStandardUserUpdateResponses(userId);
                return metadataResponses.Concat(wrappedResponses);
            }

            return wrappedResponses;
        }

        public bool Equals(ISubscription other)
        {
            MetadataFlushingSubscription otherMetadataSubscription = other as MetadataFlushingSubscription;
            // Two wrappers are equal when the subscriptions they wrap are equal, so wrapping the
            // same subscription twice cannot register it twice.
            return otherMetadataSubscription != null && otherMetadataSubscription.wrappedSubscription.Equals(wrappedSubscription);
        }

        public bool ShouldResendHistoryResponse(string searchId)
        {
            return wrappedSubscription.ShouldResendHistoryResponse(searchId);
        }

        public bool ShouldResendGroupDirectoryResponse()
        {
            return wrappedSubscription.ShouldResendGroupDirectoryResponse();
        }

        public bool ShouldResendUserDirectoryResponse()
        {
            return wrappedSubscription.ShouldResendUserDirectoryResponse();
        }
        
        public IEnumerable<IPersistentResponse> FlushNotificationPreferencesUpdateResponses()
        {
            return wrappedSubscription.FlushNotificationPreferencesUpdateResponses();
        }

        public IEnumerable<IPersistentResponse> FlushConversationComposingStateUpdateResponses(string conversationId)
        {
            return wrappedSubscription.FlushConversationComposingStateUpdateResponses(conversationId);
        }

        public IEnumerable<IPersistentResponse> FlushMultipartyChatUpdatedResponses(string multipartyChatId)
        {
            return wrappedSubscription.FlushMultipartyChatUpdatedResponses(multipartyChatId);
        }

        public IEnumerable<IPersistentResponse> FlushContactsUpdateResponses()
        {
            return wrappedSubscription.FlushContactsUpdateResponses();
        }
        
        public IEnumerable<IPersistentResponse> FlushCallsUpdatedResponses()
        {
            return wrappedSubscription.FlushCallsUpdatedResponses();
        }

        public IEnumerable<IPersistentResponse> FlushSessionConfigurationUpdatedResponses()
        {
            return wrappedSubscription.FlushSessionConfigurationUpdatedResponses();
        }

        /// <summary>
        /// Concatenates the specified responses with a generated list of responses which will communicate
        /// all required metadata updates.
        /// </summary>
        /// <param name="responses">The base responses.</param>
        /// <returns>The responses with the metadata republication concatenated.</returns>
        private IEnumerable<IPersistentResponse> ConcatenateMetadataResponses(IEnumerable<IPersistentResponse> responses)
        {
            // The input is materialized once because it is enumerated again for every unread
            // counts response and prepended to on each pass.
            var responseList = responses.ToList();

            foreach (var unreadCount in responseList.OfType<UnreadCountsResponse>())
            {
                // Only conversations whose unread count rose above zero get summaries; a count of
                // zero adds nothing.
                var concatenatedResponses = unreadCount.UnreadCounts
                    .Where(uc => uc.UnreadCountUpdate.UnreadCount > 0)
                    .SelectMany(uc => responseGenerator.FlushConversationSummaryResponses(uc.ChatId))
                    .ToList();

                if (concatenatedResponses.Any())
                {
                    // The senders are fetched before their update responses are generated so that
                    // the user information can be available when those responses are built.
                    GetAndSubscribeUsersInConversationMessageSummaryResponses(concatenatedResponses);
                    // The resulting order is sender updates, then summaries, then the earlier
                    // list. For example, one sender update S, one summary C and a base list [U]
                    // give [S, C, U]. Each later unread counts response prepends again in front of
                    // the list.
                    responseList = concatenatedResponses
                        .OfType<ConversationMessageSummaryUpdateResponse>()
                        .SelectMany(csr => responseGenerator.FlushStandardUserUpdateResponses(csr.Update.LastMessageSenderId))
                        .Concat(concatenatedResponses.Concat(responseList))
                        .ToList();
                }
            }
            return responseList;
        }

        /// <summary>
        /// Fetches and subscribes to all user information relating to user update responses.
        /// </summary>
        /// <param name="responses">The conversation message summary update responses.</param>
        private void GetAndSubscribeUsersInConversationMessageSummaryResponses(IEnumerable<IPersistentResponse> responses)
        {
            AssertionHelper.NotNull(responses, "responses");

            // Summaries from several conversations can share a sender, so each sender is requested
            // only once.
            var messages = responses.OfType<ConversationMessageSummaryUpdateResponse>().Select(mr => mr.Update.LastMessageSenderId);
            var userIds = messages.Distinct();
            userInfoManager.GetUserInfo(userIds);
        }

        /// <summary>
        /// Checks if a user is in the session model summaries.
        /// </summary>
        /// <param name="userId">The user ID of the user.</param>
        /// <returns>If the user is in the session model summaries.</returns>
        private bool IsUserInCurrentConversationSummaries(string userId)
        {
            // A null user ID fails here before the summaries are scanned.
            AssertionHelper.NotNull(userId, "userId");

            // show user metadata responses when there are relevant conversation message summary updates
            var conversationModelIds = sessionModel.ConversationMessageSummaries.ModelIds;
            var conversationUnreadCounts = sessionModel.ConversationUnreadCounts;
            var filterUnreadCounts = sessionModel.FilterUnreadCounts;

            // A conversation ID counts when it has an unread count above zero as either a
            // conversation or a filter; a missing model counts as zero.
            return conversationModelIds.Any(
                id =>
                    string.Equals(sessionModel.ConversationMessageSummaries.GetModel(id).LastMessageSenderId, userId, StringComparison.Ordinal)
                    && ((conversationUnreadCounts.HasModel(id) 
                         && conversationUnreadCounts.GetModel(id).UnreadCount > 0) 
                        || (filterUnreadCounts.HasModel(id) 
                            && filterUnreadCounts.GetModel(id).UnreadCount > 0)));
        }
    }
}
