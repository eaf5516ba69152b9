using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Users;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Represents a subscription for a conversation.
    /// </summary>
    internal abstract class AbstractPrivateConversationsSubscription : AbstractConversationsSubscription
    {
        #region Public Methods

        /// <summary>
        /// Determines whether the specified object is an <see cref="AbstractConversationsSubscription"/> representing the same conversation as this one.
        /// </summary>
        /// <param name="other">
        /// The object to check for equivalence.
        /// </param>
        /// <returns>
        /// True if the objects are equal; false otherwise.
        /// </returns>
        public abstract override bool Equals(ISubscription other);

        /// <summary>
        /// Gets user update types we care about.
        /// </summary>
        protected override IEnumerable<UserUpdateType> UserUpdateTypes
        {
            get
            {
                return EnumerableUtilities.CreateEnumerable(
                    UserUpdateType.DisplayNameUpdate,
                    UserUpdateType.PresenceUpdate,
                    UserUpdateType.PhotoUrlUpdate);
            }
        }

        /// <summary>
        /// Returns a human-readable description of the <see cref="AbstractPrivateConversationsSubscription"/> instance.
        /// </summary>
        /// <returns>
        /// A human-readable description of the <see cref="AbstractPrivateConversationsSubscription"/> instance.
        /// </returns>
        public abstract override string ToString();
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractPrivateConversationsSubscription"/> class.
        /// </summary>
        /// <param name="responseGenerator">
        /// The response generator to use to create new responses.
        /// </param>
        /// <param name="userInfoManager">
        /// The user info manager.
        /// </param>
        /// <param name="sessionModel">
        /// The session model.
        /// </param>
        protected AbstractPrivateConversationsSubscription(IPersistentResponseGenerator responseGenerator, IUserInfoManager userInfoManager, ISessionModel sessionModel)
            : base(responseGenerator, userInfoManager, sessionModel)
        {
        }
        #endregion

        #region Public Overridden Methods

        /// <summary>
        /// Flushes all the private chat state update responses.
        /// </summary>
        /// <param name="chatId">
        /// The chat ID.
        /// </param>
        /// <returns>
        /// The private chat state update responses.
        /// </returns>
        public override IEnumerable<IPersistentResponse> FlushPrivateChatStateChangedResponses(string chatId)
        {
            // Filter out chats that this subscription doesn't subscribe to.
            if (!IsConversationApplicable(chatId))
            {
                return Enumerable.Empty<IPersistentResponse>();
            }

            return this.ResponseGenerator.FlushPrivateChatStateUpdateResponses(chatId);
        }

        /// <summary>
        /// Flushes an implementation specific set of synchronization responses.
        /// </summary>
        /// <remarks>
        /// Implementations of <b>GenerateSynchronizationResponsesImplementationSpecific</b> are expected to
        /// promptly post responses via the <see cref="IPersistentResponseQueue"/> for an implementation specific set of resources.
        /// </remarks>
        /// <param name="conversationId">
        /// The ID of the conversation for which to get synchronization responses.
        /// </param>
        protected override IEnumerable<IPersistentResponse> FlushSynchronizationResponses(string conversationId)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");

            IEnumerable<IPersistentResponse> synchronizationResponses = Enumerable.Empty<IPersistentResponse>();

            if (!this.SessionModel.PrivateChatStates.HasModel(conversationId))
            {
                return synchronizationResponses;
            }

            synchronizationResponses = base.FlushSynchronizationResponses(conversationId);
            synchronizationResponses = this.ResponseGenerator.FlushPrivateChatStateUpdateResponses(conversationId).Concat(synchronizationResponses);

            return synchronizationResponses;
        }

        /// <summary>
        /// Synchronization responses containing updates to user related information.
        /// </summary>
        /// <param name="conversationId">
        /// The conversation ID for which to get responses.
        /// </param>
        protected override IEnumerable<IPersistentResponse> FlushSynchronizationUpdatesForUsers(
            string conversationId)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");

            return ResponseGenerator.FlushUsersUpdateResponses(conversationId.ToEnumerable(), UserUpdateTypes);
        }

        /// <summary>
        /// All users which send messages within are subscription must have user info responses.
        /// </summary>
        /// <param name="conversationId">
        /// The conversation ID for which user info responses are being generated. 
        /// </param>
        /// <param name="responses">
        /// The responses generated by the subscription.
        /// </param>
        /// <returns>
        /// The set of users (by ID) which did not have user info responses.
        /// </returns>
        protected override IEnumerable<string> GetAndRequestInfoForUsersInMessagesResponses(string conversationId, IEnumerable<IPersistentResponse> responses)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");
            AssertionHelper.NotNull(responses, "responses");

            // We don't really care which users have responses; all users have user info now.
            this.UserInfoManager.Subscribe(conversationId.ToEnumerable());
            return conversationId.ToEnumerable();
        }

        /// <summary>
        /// Checks whether a user is part of a conversation.
        /// </summary>
        /// <param name="userId">
        /// The ID of the user.
        /// </param>
        /// <param name="conversationId">
        /// The ID of a conversation.
        /// </param>
        /// <returns>
        /// True if the sender is part of the conversation and thus should be useable in message generation logic;
        /// otherwise false.
        /// </returns>
        protected override bool IsUserInCurrentConversationMessages(string userId, string conversationId)
        {
            AssertionHelper.NotNull(userId, "userId");
            AssertionHelper.NotNull(conversationId, "conversationId");
            return userId.Equals(conversationId, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }
}
