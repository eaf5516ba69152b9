using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using System.Linq;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Users;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Specialized implementation of <see cref="AbstractBaseSubscription"/> for
    /// multiparty chat primary subscriptions.
    /// </summary>
    internal abstract class AbstractMultipartyChatInfoSubscription : AbstractBaseSubscription
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="AbstractMultipartyChatInfoSubscription"/>.
        /// </summary>
        /// <param name="multipartyChatModel">Instance of <see cref="IMultipartyChatModelCollection"/>.</param>
        /// <param name="multipartyChatParticipants">Instance of <see cref="IMultipartyChatParticipantsModelCollection"/>.</param>
        /// <param name="responseGenerator">Instance of <see cref="IPersistentResponseGenerator"/> to use generating responses.</param>
        /// <param name="userInfoManager">Shared <see cref="IUserInfoManager"/>.</param>
        protected AbstractMultipartyChatInfoSubscription(
            IMultipartyChatModelCollection multipartyChatModel,
            IMultipartyChatParticipantsModelCollection multipartyChatParticipants,
            IPersistentResponseGenerator responseGenerator,
            IUserInfoManager userInfoManager)
            : base(responseGenerator)
        {
            AssertionHelper.NotNull(userInfoManager, "userInfoManager");
            AssertionHelper.NotNull(multipartyChatParticipants, "multipartyChatParticipants");
            AssertionHelper.NotNull(multipartyChatModel, "multipartyChatModel");

            this.userInfoManager = userInfoManager;
            this.multipartyChatParticipants = multipartyChatParticipants;
            this.MultipartyChatModel = multipartyChatModel;
        }

        #endregion // Constructors

        #region ISubscription Members

        /// <summary>
        /// Abstract property to access information about the subscribed multiparty chats.
        /// </summary>
        protected abstract IEnumerable<string> SubscribedMultipartyChatIds
        {
            get;
        }

        /// <summary>
        /// Gets the collection of current <see cref="IPersistentResponse"/> for changes to the given multiparty chat
        /// since the last time method was called.
        /// </summary>
        /// <param name="multipartyChatId">Id of multiparty chat with updated metadata.</param>
        /// <returns>Collection of responses for changes since last call.</returns>
        public override IEnumerable<IPersistentResponse> FlushMultipartyChatUpdatedResponses(string multipartyChatId)
        {
            AssertionHelper.NotNull(multipartyChatId, "multipartyChatId");

            // Membership uses a case-insensitive comparison, in line with the conversation
            // subscriptions.
            if (!this.SubscribedMultipartyChatIds.Contains(multipartyChatId, StringComparer.OrdinalIgnoreCase))
            {
                return Enumerable.Empty<IPersistentResponse>();
            }

            return this.ResponseGenerator.FlushMultipartyChatUpdateResponses(multipartyChatId);
        }

        /// <summary>
        /// Gets the collection of current <see cref="IPersistentResponse"/> for changes to the participants of the given multiparty chat
        /// since the last time method was called.
        /// </summary>
        /// <param name="multipartyChatId">Id of multiparty chat with updated participants.</param>
        /// <returns>Collection of responses for changes since last call.</returns>
        public override IEnumerable<IPersistentResponse> FlushMultipartyChatParticipantsUpdatedResponses(string multipartyChatId)
        {
            AssertionHelper.NotNull(multipartyChatId, "multipartyChatId");

            if (!this.SubscribedMultipartyChatIds.Contains(multipartyChatId, StringComparer.OrdinalIgnoreCase))
            {
                return Enumerable.Empty<IPersistentResponse>();
            }

            // The flush is materialized with ToList, so it runs once and the same responses are
            // both scanned for participants and returned.
            var responses = this.ResponseGenerator.FlushMultipartyChatParticipantsUpdateResponses(multipartyChatId)
                                                  .ToList();
            // Only participants named in this update are taken; a participant appearing in several
            // responses is not deduplicated.
            var participantIds = responses.OfType<MultipartyChatParticipantsUpdateResponse>()
                                          .SelectMany(r => r.MultipartyChatParticipantsUpdate.UpdatedParticipants.Keys)
                                          .ToList();
            // Participants are subscribed before their user updates are flushed, so later changes
            // to those users also reach this subscription.
            this.userInfoManager.Subscribe(participantIds);

            var userInfoResponses = this.ResponseGenerator.FlushUsersUpdateResponses(participantIds, UserUpdateTypes);
            // Chat responses come before the user responses here, unlike in synchronization, where
            // users come first.
            return responses.Concat(userInfoResponses);
        }

        /// <summary>
        /// Gets the collection of current <see cref="IPersistentResponse"/> for changes to a user
        /// since the last time method was called.
        /// </summary>
        /// <param name="userId">Id of user with updated state.</param>
        /// <returns>Collection of responses for changes since last call.</returns>
        public override IEnumerable<IPersistentResponse> FlushUserUpdatedResponses(string userId)
        {
            AssertionHelper.NotNull(userId, "userId");

            try
            {
                // Standard user updates are sent only for participants of a subscribed chat whose
                // chat model exists.
                return this.IsParticipantInCurrentMultipartyChat(userId)
                    ? this.ResponseGenerator.FlushStandardUserUpdateResponses(userId)
                    : Enumerable.Empty<IPersistentResponse>();
            }
            catch (InvalidModelStateException ex)
            {
                // An invalid model state is logged and results in no responses, so one bad model
                // does not stop the whole flush.
                Common.Logging.Logger.Error("Failed to flush user update responses for multiparty chat info subscription because an invalid model state was detected.", ex);
                return Enumerable.Empty<IPersistentResponse>();
            }
        }
       
        /// <summary>
        /// Gets the collection of current <see cref="IPersistentResponse"/> for changes to multiparty chats
        /// since the last time method was called, suitable for initial synchronization.
        /// </summary>
        /// <returns>Collection of responses for changes since last call.</returns>
        public override IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            return this.SubscribedMultipartyChatIds.SelectMany(multipartyChatId => this.FlushSynchronizationResponses(multipartyChatId));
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
        /// Asks if a multiparty chat with the given Id is of interest to this subscription.
        /// </summary>
        /// <param name="conversationId">Instance of <see cref="string"/> Id of multiparty chat to check.</param>
        /// <returns>True if a multiparty chat with given Id should be subscribed to, false otherwise.</returns>
        protected abstract bool IsConversationApplicable(string conversationId);

        /// <summary>
        /// Instance of <see cref="IMultipartyChatModelCollection"/> to access multiparty chats.
        /// </summary>
        protected IMultipartyChatModelCollection MultipartyChatModel
        {
            get;
            private set;
        }

        #endregion // Protected Methods

        #region Private Methods
        
        private bool IsParticipantInCurrentMultipartyChat(string participantId)
        {
            AssertionHelper.NotNull(participantId, "participantId");

            // The model existence check runs first, so participants are never looked up for a chat
            // that has no model.
            return this.SubscribedMultipartyChatIds.Any(groupId => this.MultipartyChatModel.HasModel(groupId)
                                                                   && this.multipartyChatParticipants.IsInMultipartyChat(groupId, participantId));
        }

        /// <summary>
        /// Gets synchronization responses for a multiparty chat involved with this subscription.
        /// </summary>
        /// <param name="multipartyChatId">Multiparty chat id of interest to this subscription.</param>
        /// <returns>Synchronization responses for requested multiparty chat.</returns>
        private IEnumerable<IPersistentResponse> FlushSynchronizationResponses(string multipartyChatId)
        {
            AssertionHelper.NotNull(multipartyChatId, "multipartyChatId");

            // This assumes a participants model exists for every subscribed chat id; nothing here
            // checks for that.
            var participantIds = this.multipartyChatParticipants.GetModel(multipartyChatId)
                                                                .ChatParticipantsById.Keys.ToList();
            // All current participants are subscribed at synchronization, not only those that
            // changed.
            this.userInfoManager.Subscribe(participantIds);

            var userInfoResponses = this.ResponseGenerator.FlushUsersUpdateResponses(participantIds, UserUpdateTypes);
            var multipartyChatInfoResponses = this.ResponseGenerator.FlushMultipartyChatUpdateResponses(multipartyChatId);
            var participantInfoResponses = this.ResponseGenerator.FlushMultipartyChatParticipantsUpdateResponses(multipartyChatId);

            // User info comes first, so the client knows the participants before the chat and
            // participant details that refer to them.
            return userInfoResponses.Concat(multipartyChatInfoResponses).Concat(participantInfoResponses);
        }

        #endregion // Private Methods
        #region Private Fields
        
        private readonly IUserInfoManager userInfoManager;
        private readonly IMultipartyChatParticipantsModelCollection multipartyChatParticipants;
        /// <summary>
        /// Chat info subscriptions want display names and presence, unlike conversation
        /// subscriptions, which want names and photos.
        /// </summary>
        private static readonly IEnumerable<UserUpdateType> UserUpdateTypes = EnumerableUtilities.CreateEnumerable(UserUpdateType.DisplayNameUpdate,
                                                                                                                   UserUpdateType.PresenceUpdate);

        #endregion // Private Fields
    }
}
