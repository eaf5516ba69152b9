/*
 * Combines any number of subscriptions behind the single ISubscription contract so callers can
 * treat them as one. Every Flush and Generate call is forwarded to each child in the order the
 * sequence yields them, and the children's responses are joined into one list. Boolean queries
 * combine the children's answers: IsSynchronized needs all children to agree, while each
 * ShouldResend needs only one. The class holds no state of its own beyond the child sequence,
 * which it re-enumerates on every call.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    internal sealed class CompositeSubscription : ISubscription
    {
        /// <summary>
        /// Kept as the caller's sequence, not copied. A lazy sequence is re-evaluated on each
        /// member call, so the children seen can differ between calls if the source changes.
        /// </summary>
        private readonly IEnumerable<ISubscription> subscriptions;

        public CompositeSubscription(IEnumerable<ISubscription> subscriptions)
        {
            // A null sequence is rejected at construction. An empty one is accepted and makes
            // every flush return an empty list.
            AssertionHelper.NotNull(subscriptions, "subscriptions");

            this.subscriptions = subscriptions;
        }

        public bool IsSynchronized
        {
            get
            {
                // All is true for an empty sequence, so a composite with no children reports
                // itself synchronized. It stops at the first child that is not synchronized.
                return subscriptions.All(s => s.IsSynchronized);
            }
        }

        public bool Equals(ISubscription other)
        {
            CompositeSubscription compositeSubscription = other as CompositeSubscription;
            // Matches only another composite whose child sequence is equal to this one's under the
            // sequence's own Equals; the children are not compared one by one.
            return compositeSubscription != null && compositeSubscription.subscriptions.Equals(subscriptions);
        }

        public override int GetHashCode()
        {
            // Hashes the same sequence object that Equals compares, so equal composites get equal
            // hash codes.
            return subscriptions.GetHashCode();
        }

        public override string ToString()
        {
            // Example: children printing as X and Y give "[Composite Subscription: Subscriptions =
            // '(X, Y)']".
            return "[Composite Subscription: Subscriptions = '(" + string.Join(", ", subscriptions.Select(s => s.ToString())) + ")']";
        }

        public IEnumerable<IPersistentResponse> FlushAddInChangedResponses()
        {
            // ToList runs every child's flush now, in sequence order, and fixes the result.
            // Returning the lazy SelectMany would instead call the children each time the caller
            // enumerated it, or never if the caller didn't. The same pattern holds for every
            // list-returning member below.
            return subscriptions.SelectMany(s => s.FlushAddInChangedResponses()).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushClientStatePreferencesChangedResponses()
        {
            return subscriptions.SelectMany(s => s.FlushClientStatePreferencesChangedResponses()).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushHashtagsChangedResponses(string conversationId)
        {
            return subscriptions.SelectMany(s => s.FlushHashtagsChangedResponses(conversationId)).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushFilterMessagesChangedResponses(string filterId)
        {
            return subscriptions.SelectMany(s => s.FlushFilterMessagesChangedResponses(filterId)).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushFilterUnreadCountChangedResponses(string filterId)
        {
            return subscriptions.SelectMany(s => s.FlushFilterUnreadCountChangedResponses(filterId)).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushMessagesChangedResponses(string conversationId)
        {
            return subscriptions.SelectMany(s => s.FlushMessagesChangedResponses(conversationId)).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushPrivateChatStateChangedResponses(string chatId)
        {
            return subscriptions.SelectMany(s => s.FlushPrivateChatStateChangedResponses(chatId)).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushDesktopContactsChangedResponses()
        {
            return subscriptions.SelectMany(s => s.FlushDesktopContactsChangedResponses()).ToList();
        }

        public IEnumerable<IPersistentResponse> GenerateGroupDirectoryListResponses(GroupDirectoryListEvent groupDirectoryListEvent)
        {
            // The same event object is passed to every child, and each child may contribute zero
            // or more responses.
            return subscriptions.SelectMany(s => s.GenerateGroupDirectoryListResponses(groupDirectoryListEvent)).ToList();
        }

        public IEnumerable<IPersistentResponse> GenerateUserDirectoryListResponses(UserDirectoryListEvent userDirectoryListEvent)
        {
            return subscriptions.SelectMany(s => s.GenerateUserDirectoryListResponses(userDirectoryListEvent)).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushGroupUpdatedResponses(string groupId)
        {
            return subscriptions.SelectMany(s => s.FlushGroupUpdatedResponses(groupId)).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushGroupParticipantsUpdatedResponses(string groupId)
        {
            return subscriptions.SelectMany(s => s.FlushGroupParticipantsUpdatedResponses(groupId)).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushGroupAliasUpdatedResponses(string groupId)
        {
            return subscriptions.SelectMany(s => s.FlushGroupAliasUpdatedResponses(groupId)).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushHistorySearchResponseMetadata(HistorySearchResponse historySearchResponse)
        {
            // Each child receives the same search response, and their outputs are appended in
            // child order.
            return subscriptions.SelectMany(s => s.FlushHistorySearchResponseMetadata(historySearchResponse)).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushDesktopGroupsUpdatedResponses()
        {
            return subscriptions.SelectMany(s => s.FlushDesktopGroupsUpdatedResponses()).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushMultipartyChatParticipantsUpdatedResponses(string multipartyChatId)
        {
            return subscriptions.SelectMany(s => s.FlushMultipartyChatParticipantsUpdatedResponses(multipartyChatId)).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushUserUpdatedResponses(string userId)
        {
            return subscriptions.SelectMany(s => s.FlushUserUpdatedResponses(userId)).ToList();
        }

        public bool ShouldResendHistoryResponse(string searchId)
        {
            // Any stops at the first child answering true, so later children are not asked. With
            // no children the answer is false.
            return subscriptions.Any(s => s.ShouldResendHistoryResponse(searchId));
        }

        public bool ShouldResendGroupDirectoryResponse()
        {
            return subscriptions.Any(s => s.ShouldResendGroupDirectoryResponse());
        }

        public bool ShouldResendUserDirectoryResponse()
        {
            return subscriptions.Any(s => s.ShouldResendUserDirectoryResponse());
        }

        public IEnumerable<IPersistentResponse> FlushUnreadCountChangedResponses()
        {
            return subscriptions.SelectMany(s => s.FlushUnreadCountChangedResponses()).ToList();
        }

        /// <summary>
        /// This overload of the unscoped flush above forwards to each child's matching overload, so
        /// the two stay separate calls on the children.
        /// </summary>
        public IEnumerable<IPersistentResponse> FlushUnreadCountChangedResponses(string conversationId)
        {
            return subscriptions.SelectMany(s => s.FlushUnreadCountChangedResponses(conversationId)).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushConversationHistoryStateChangedResponses(string conversationId)
        {
            return subscriptions.SelectMany(s => s.FlushConversationHistoryStateChangedResponses(conversationId)).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            // Example: children returning [a] and [b, c] give [a, b, c]; a child returning nothing
            // adds nothing.
            return subscriptions.SelectMany(s => s.FlushSynchronizationResponses()).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushNotificationPreferencesUpdateResponses()
        {
            return subscriptions.SelectMany(s => s.FlushNotificationPreferencesUpdateResponses()).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushConversationMessageSummaryUpdateResponses(string chatId)
        {
            return subscriptions.SelectMany(s => s.FlushConversationMessageSummaryUpdateResponses(chatId)).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushConversationComposingStateUpdateResponses(string conversationId)
        {
            return subscriptions.SelectMany(s => s.FlushConversationComposingStateUpdateResponses(conversationId)).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushContactsUpdateResponses()
        {
            return subscriptions.SelectMany(s => s.FlushContactsUpdateResponses()).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushMultipartyChatUpdatedResponses(string multipartyChatId)
        {
            return subscriptions.SelectMany(s => s.FlushMultipartyChatUpdatedResponses(multipartyChatId)).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushCallsUpdatedResponses()
        {
            return subscriptions.SelectMany(s => s.FlushCallsUpdatedResponses()).ToList();
        }

        public IEnumerable<IPersistentResponse> FlushSessionConfigurationUpdatedResponses()
        {
            // As with every forwarded call here, an exception from one child stops the loop and
            // discards the responses already gathered from earlier children in this call, although
            // those children's flushes have already run.
            return subscriptions.SelectMany(s => s.FlushSessionConfigurationUpdatedResponses()).ToList();
        }
    }
}
