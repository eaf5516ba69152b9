using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Base of every subscription. Each flush method returns no responses and each resend check is
    /// false until a subscription overrides the ones it cares about; a subscription counts as
    /// synchronized unless it says otherwise. Two subscriptions are equal when
    /// <see cref="Equals(ISubscription)"/> says so, and equal subscriptions share a hash code
    /// because the hash is taken from the concrete type.
    /// </summary>
    internal abstract class AbstractBaseSubscription : ISubscription
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractBaseSubscription"/> class.
        /// </summary>
        /// <param name="responseGenerator">
        /// The response generator that builds the responses from the session delta.
        /// </param>
        protected AbstractBaseSubscription(IPersistentResponseGenerator responseGenerator)
        {
            AssertionHelper.NotNull(responseGenerator, "responseGenerator");

            ResponseGenerator = responseGenerator;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the response generator.
        /// </summary>
        protected IPersistentResponseGenerator ResponseGenerator { get; }

        /// <summary>
        /// Gets a value indicating whether the subscribed state is synchronized with the client.
        /// </summary>
        public virtual bool IsSynchronized
        {
            get { return true; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushAddInChangedResponses()
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushClientStatePreferencesChangedResponses()
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushFilterMessagesChangedResponses(string filterId)
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushFilterUnreadCountChangedResponses(string filterId)
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushHashtagsChangedResponses(string conversationId)
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushMessagesChangedResponses(string conversationId)
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushPrivateChatStateChangedResponses(string chatId)
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushDesktopContactsChangedResponses()
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> GenerateGroupDirectoryListResponses(GroupDirectoryListEvent groupDirectoryListEvent)
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> GenerateUserDirectoryListResponses(UserDirectoryListEvent userDirectoryListEvent)
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushGroupUpdatedResponses(string groupId)
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushGroupParticipantsUpdatedResponses(string groupId)
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushHistorySearchResponseMetadata(HistorySearchResponse historySearchResponse)
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushDesktopGroupsUpdatedResponses()
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushMultipartyChatParticipantsUpdatedResponses(string multipartyChatId)
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushUserUpdatedResponses(string userId)
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns <see langword="false"/>; subscriptions that track this resend it override this.
        /// </summary>
        public virtual bool ShouldResendHistoryResponse(string searchId)
        {
            return false;
        }

        /// <summary>
        /// Returns <see langword="false"/>; subscriptions that track this resend it override this.
        /// </summary>
        public virtual bool ShouldResendGroupDirectoryResponse()
        {
            return false;
        }

        /// <summary>
        /// Returns <see langword="false"/>; subscriptions that track this resend it override this.
        /// </summary>
        public virtual bool ShouldResendUserDirectoryResponse()
        {
            return false;
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushUnreadCountChangedResponses()
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushUnreadCountChangedResponses(string conversationId)
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushConversationHistoryStateChangedResponses(string conversationId)
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushNotificationPreferencesUpdateResponses()
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushConversationMessageSummaryUpdateResponses(string chatId)
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushConversationComposingStateUpdateResponses(string conversationId)
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushContactsUpdateResponses()
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushMultipartyChatUpdatedResponses(string multipartyChatId)
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushCallsUpdatedResponses()
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushSessionConfigurationUpdatedResponses()
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Returns no responses; subscriptions interested in this change override it.
        /// </summary>
        public virtual IEnumerable<IPersistentResponse> FlushGroupAliasUpdatedResponses(string groupId)
        {
            return Enumerable.Empty<IPersistentResponse>();
        }

        /// <summary>
        /// Determines whether the specified subscription is equal to this one.
        /// </summary>
        /// <param name="other">The subscription to compare with this one.</param>
        public abstract bool Equals(ISubscription other);

        /// <summary>
        /// Determines whether the specified object is a subscription equal to this one.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as ISubscription);
        }

        /// <summary>
        /// Returns a hash code taken from the concrete subscription type.
        /// </summary>
        public override int GetHashCode()
        {
            return GetType().GetHashCode();
        }

        #endregion
    }
}
