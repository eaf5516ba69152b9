using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Users;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Abstract implementation of <see cref="ISubscription"/> that covers basic conversation
    /// message, information and user updates for subscriptions.
    /// </summary>
    internal abstract class AbstractConversationsSubscription : AbstractBaseSubscription
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="AbstractConversationsSubscription"/>.
        /// </summary>
        /// <param name="responseGenerator">
        /// Instance of <see cref="IPersistentResponseGenerator"/> to use generating responses.
        /// </param>
        /// <param name="userInfoManager">
        /// Instance of <see cref="IUserInfoManager"/> containing information about users of interest.
        /// </param>
        /// <param name="sessionModel">Instance of <see cref="ISessionModel"/> tracking the conversations for this subscription.</param>
        protected AbstractConversationsSubscription(IPersistentResponseGenerator responseGenerator, IUserInfoManager userInfoManager, ISessionModel sessionModel)
            : base(responseGenerator)
        {
            AssertionHelper.NotNull(sessionModel, "sessionModel");
            AssertionHelper.NotNull(userInfoManager, "userInfoManager");

            this.SessionModel = sessionModel;
            this.UserInfoManager = userInfoManager;
        }

        #endregion // Constructors
        
        #region ISubscription Members

        /// <summary>
        /// Gets a value indicating whether or not this subscription is synchronized.
        /// </summary>
        public override bool IsSynchronized
        {
            // A conversation with no messages model yet counts as synchronized, so an empty
            // subscription or unloaded conversations never hold synchronization back.
            get
            {
                return SubscribedConversationIds.All(conversationId =>
                {
                    if (!SessionModel.ConversationMessages.HasModel(conversationId))
                    {
                        return true;
                    }

                    IConversationMessagesModel conversationMessages = SessionModel.ConversationMessages.GetModel(conversationId);
                    // Both a loaded history and a disabled history count as final states, and any
                    // other state keeps the subscription unsynchronized.
                    return conversationMessages.State == ConversationMessagesModelState.HistoryLoaded ||
                           conversationMessages.State == ConversationMessagesModelState.HistoryDisabled;
                });
            }
        }
        
        /// <summary>
        /// Gets the collection of current <see cref="IPersistentResponse"/> for changes to the given conversation
        /// since the last time method was called.
        /// </summary>
        /// <param name="conversationId">Id of conversation with updated messages.</param>
        /// <returns>Collection of responses for changes since last call.</returns>
        public override IEnumerable<IPersistentResponse> FlushMessagesChangedResponses(string conversationId)
        {
            if (!this.IsConversationApplicable(conversationId))
            {
                return Enumerable.Empty<IPersistentResponse>();
            }

            // Messages are flushed first because their sender ids decide which user updates go in
            // this batch.
            IEnumerable<IPersistentResponse> messagesResponses = this.ResponseGenerator.FlushConversationMessagesResponses(conversationId);
            // Info is requested for the senders as a side effect; the returned ids are distinct,
            // so each user is flushed once.
            IEnumerable<string> userIdsToInclude = this.GetAndRequestInfoForUsersInMessagesResponses(conversationId, messagesResponses);

            IEnumerable<IPersistentResponse> usersUpdateResponses = this.ResponseGenerator.FlushUsersUpdateResponses(userIdsToInclude, this.UserUpdateTypes);
            IEnumerable<IPersistentResponse> historyStateUpdateResponses = this.ResponseGenerator.FlushConversationHistoryStateUpdateResponse(conversationId);
            IEnumerable<IPersistentResponse> conversationInfoResponses = this.ResponseGenerator.FlushConversationUnreadInformationResponses(conversationId.ToEnumerable());
            // User and state responses are put ahead of the messages, so the client knows the
            // senders before the messages that refer to them.
            return usersUpdateResponses.Concat(historyStateUpdateResponses).Concat(conversationInfoResponses).Concat(messagesResponses);
        }

        /// <summary>
        /// Gets the collection of current <see cref="IPersistentResponse"/> for changes to conversation composing states
        /// since the last time method was called.
        /// </summary>
        /// <param name="conversationId">Id of conversation with updated composing state.</param>
        /// <returns>Collection of responses for changes since last call.</returns>
        public override IEnumerable<IPersistentResponse> FlushConversationComposingStateUpdateResponses(string conversationId)
        {
            AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");

            if (!IsConversationApplicable(conversationId))
            {
                return Enumerable.Empty<IPersistentResponse>();
            }

            return this.ResponseGenerator.FlushConversationComposingStateUpdateResponses(conversationId);
        }

        /// <summary>
        /// Gets the collection of current <see cref="IPersistentResponse"/> for changes to conversation history
        /// states since the last time method was called.
        /// </summary>
        /// <param name="conversationId">Id of conversation with updated history state.</param>
        /// <returns>Collection of responses for changes since last call.</returns>
        public override IEnumerable<IPersistentResponse> FlushConversationHistoryStateChangedResponses(string conversationId)
        {
            if (!IsConversationApplicable(conversationId))
            {
                return Enumerable.Empty<IPersistentResponse>();
            }

            return this.ResponseGenerator.FlushConversationHistoryStateUpdateResponse(conversationId);
        }

        /// <summary>
        /// Gets the collection of current <see cref="IPersistentResponse"/> for changes to conversation unread counts
        /// since the last time method was called.
        /// </summary>
        /// <param name="conversationId">Conversation Id of the updated unread count.</param>
        /// <returns>Collection of responses for changes since last call.</returns>
        public override IEnumerable<IPersistentResponse> FlushUnreadCountChangedResponses(string conversationId)
        {
            if (!IsConversationApplicable(conversationId))
            {
                return Enumerable.Empty<IPersistentResponse>();
            }

            // The result is materialized with ToArray, so the flush happens now and not when the
            // caller enumerates.
            return this.ResponseGenerator.FlushConversationUnreadInformationResponses(conversationId.ToEnumerable()).ToArray();
        }

        /// <summary>
        /// Gets the collection of current <see cref="IPersistentResponse"/> for changes to a user
        /// since the last time method was called.
        /// </summary>
        /// <param name="userId">Id of user with updated state.</param>
        /// <returns>Collection of responses for changes since last call.</returns>
        public override IEnumerable<IPersistentResponse> FlushUserUpdatedResponses(string userId)
        {
            // A user update is forwarded only if that user has sent a message in some subscribed
            // conversation that has a loaded messages model.
            if (!this.IsUserInCurrentConversationMessages(userId))
            {
                return Enumerable.Empty<IPersistentResponse>();
            }

            return this.ResponseGenerator.FlushUsersUpdateResponses(userId.ToEnumerable(), this.UserUpdateTypes);
        }

        /// <summary>
        /// Gets the collection of current <see cref="IPersistentResponse"/> for changes to conversations
        /// since the last time method was called, suitable for initial synchronization.
        /// </summary>
        /// <returns>Collection of responses for changes since last call.</returns>
        public override IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            // Synchronization is built per conversation through the overridable overload, so
            // derived types can add responses for each conversation.
            return this.SubscribedConversationIds.SelectMany(FlushSynchronizationResponses);
        }
        
        /// <summary>
        /// Compares the current instance against another <see cref="ISubscription"/> instance for equality.
        /// </summary>
        /// <param name="other">The instance to compare against.</param>
        /// <returns>
        /// True if the instances are considered to be equal, false if they are not
        /// considered to be equal.
        /// </returns>
        public abstract override bool Equals(ISubscription other);

        /// <summary>
        /// Returns a natural human-readable string representation of this subscription.
        /// </summary>
        /// <returns>Instance of <see cref="string"/>.</returns>
        public abstract override string ToString();

        #endregion // ISubscription Members

        #region Protected Methods

        /// <summary>
        /// Asks if a conversation with the given Id is of interest to this subscription.
        /// </summary>
        /// <param name="conversationId">Instance of <see cref="string"/> Id of conversation to check.</param>
        /// <returns>True if a conversation with given Id should be subscribed to, false otherwise.</returns>
        protected abstract bool IsConversationApplicable(string conversationId);

        /// <summary>
        /// Abstract property to access information about the subscribed conversations.
        /// </summary>
        protected abstract IEnumerable<string> SubscribedConversationIds
        {
            get;
        }

        /// <summary>
        /// Instance of <see cref="IUserInfoManager"/> containing information about users of interest.
        /// </summary>
        protected IUserInfoManager UserInfoManager
        {
            get;
        }

        /// <summary>
        /// Instance of <see cref="ISessionModel"/> to track conversations for this subscription.
        /// </summary>
        protected ISessionModel SessionModel
        {
            get;
        }

        /// <summary>
        /// Types of updates for users this subscriptions is interested in.
        /// </summary>
        protected virtual IEnumerable<UserUpdateType> UserUpdateTypes
        {
            // By default only display name and photo changes are forwarded, and presence is left
            // out.
            get { return EnumerableUtilities.CreateEnumerable(UserUpdateType.DisplayNameUpdate, UserUpdateType.PhotoUrlUpdate); }
        }

        /// <summary>
        /// Gets synchronization responses for a conversation involved with this subscription.
        /// </summary>
        /// <param name="conversationId">Conversation id of interest to this subscription.</param>
        /// <returns>Synchronization responses for requested conversation.</returns>
        protected virtual IEnumerable<IPersistentResponse> FlushSynchronizationResponses(string conversationId)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");

            IEnumerable<IPersistentResponse> responses = Enumerable.Empty<IPersistentResponse>();
            // Conversations with no messages model produce nothing; this also protects the
            // GetModel call in the user flush below.
            if (!this.SessionModel.ConversationMessages.HasModel(conversationId))
            {
                return responses;
            }

            IEnumerable<IPersistentResponse> messagesResponses = this.ResponseGenerator.FlushConversationMessagesResponses(conversationId);
            // The returned ids are ignored here, because the user flush below covers every user in
            // the conversation, not only the senders in this batch.
            this.GetAndRequestInfoForUsersInMessagesResponses(conversationId, messagesResponses);

            IEnumerable<IPersistentResponse> usersUpdateResponses = FlushSynchronizationUpdatesForUsers(conversationId);
            IEnumerable<IPersistentResponse> conversationInfoResponses = this.ResponseGenerator.FlushConversationUnreadInformationResponses(conversationId.ToEnumerable());
            IEnumerable<IPersistentResponse> historyStateUpdateResponses = this.ResponseGenerator.FlushConversationHistoryStateUpdateResponse(conversationId);
            IEnumerable<IPersistentResponse> composingStateUpdateResponses = this.ResponseGenerator.FlushConversationComposingStateUpdateResponses(conversationId);
            // The order is users, history state, unread information, messages, then composing
            // state, so the senders are known before their messages.
            responses = usersUpdateResponses.Concat(historyStateUpdateResponses)
                                            .Concat(conversationInfoResponses)
                                            .Concat(messagesResponses)
                                            .Concat(composingStateUpdateResponses);

            return responses;
        }

        /// <summary>
        /// Gets synchronization responses for users in a conversation involved with this subscription.
        /// </summary>
        /// <param name="conversationId">Conversation id of interest to this subscription.</param>
        /// <returns>Synchronization responses for users interacting within requested conversation.</returns>
        protected virtual IEnumerable<IPersistentResponse> FlushSynchronizationUpdatesForUsers(string conversationId)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");

            // This relies on the caller having checked HasModel first, which the synchronization
            // overload does.
            IEnumerable<string> userIds = this.SessionModel.ConversationMessages.GetModel(conversationId).GetUsers();
            return this.ResponseGenerator.FlushUsersUpdateResponses(userIds, UserUpdateTypes);
        }

        /// <summary>
        /// Gets information and starts requesting information for all users of
        /// interest in the messages responses collection.
        /// </summary>
        /// <param name="conversationId">Conversation id the responses included messages from.</param>
        /// <param name="responses">Collection of <see cref="IPersistentResponse"/> containing messages updates.</param>
        /// <returns>
        /// Collection of <see cref="string"/> containing all user Ids from the collection of responses.
        /// </returns>
        protected virtual IEnumerable<string> GetAndRequestInfoForUsersInMessagesResponses(string conversationId, IEnumerable<IPersistentResponse> responses)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");
            AssertionHelper.NotNull(responses, "responses");

            // Senders are collected from every message response, with duplicates removed, so each
            // user is requested only once.
            List<string> userIdsToInclude = responses.OfType<MessagesResponse>().SelectMany(mr => mr.Messages.Select(m => m.FromUserId)).Distinct().ToList();

            // Info is requested for the whole list at once, and an empty list is still passed
            // along.
            UserInfoManager.GetUserInfo(userIdsToInclude);
            return userIdsToInclude;
        }

        /// <summary>
        /// Checks if the given user is among the users of the messages in a conversation.
        /// </summary>
        /// <param name="userId">User Id to check.</param>
        /// <param name="conversationId">Instance of <see cref="string"/> id of conversation to check within.</param>
        /// <returns>True if user Id is the conversation, false otherwise.</returns>
        protected virtual bool IsUserInCurrentConversationMessages(string userId, string conversationId)
        {
            AssertionHelper.NotNull(userId, "userId");
            AssertionHelper.NotNull(conversationId, "conversationId");

            // A missing model means the user is not in that conversation, rather than causing a
            // failure.
            if (!SessionModel.ConversationMessages.HasModel(conversationId))
            {
                return false;
            }

            // User ids are compared case-insensitively, matching how conversation ids are
            // compared.
            return this.SessionModel.ConversationMessages.GetModel(conversationId)
                                                         .GetUsers()
                                                         .Any(userWithMessage => userWithMessage.Equals(userId, StringComparison.OrdinalIgnoreCase));
        }

        #endregion // Protected Methods

        #region Private Methods

        private bool IsUserInCurrentConversationMessages(string userId)
        {
            AssertionHelper.NotNull(userId, "userId");

            return this.SubscribedConversationIds.Any(conversationId => this.IsUserInCurrentConversationMessages(userId, conversationId));
        }
        
        #endregion // Private Methods
    }
    
}
