using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Users;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{   
    /// <summary>
    /// Represents a subscription for group info.
    /// </summary>
    internal abstract class AbstractGroupInfoSubscription : AbstractBaseSubscription
    {
        #region Fields

        private readonly IGroupParticipantsModelCollection groupParticipantsModelCollection;
        private readonly IUserInfoManager userInfoManager;
        private static readonly IEnumerable<UserUpdateType> UserUpdateTypes = EnumerableUtilities.CreateEnumerable(
            UserUpdateType.DisplayNameUpdate);

        #endregion


        #region Properties

        /// <summary>
        /// Gets a subscribed-to group ID.
        /// </summary>
        protected abstract IEnumerable<string> SubscribedGroupIds { get; }

        #endregion

        #region Public Overridden Methods

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="other">
        /// The object to compare with the current object.
        /// </param>
        public abstract override bool Equals(ISubscription other);

        /// <summary>
        /// Returns a human-readable description of the <see cref="AbstractGroupInfoSubscription"/> instance.
        /// </summary>
        /// <returns>
        /// A human-readable description of the <see cref="AbstractGroupInfoSubscription"/> instance.
        /// </returns>
        public abstract override string ToString();

        /// <summary>
        /// Determines if the given group ID represents a group that is applicable to the subscription type.
        /// </summary>
        /// <param name="conversationId">
        /// The group ID to check.
        /// </param>
        /// <returns>
        /// True if the conversation is applicable; false otherwise.
        /// </returns>
        protected abstract bool IsConversationApplicable(string conversationId);

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractGroupInfoSubscription"/> class.
        /// </summary>
        /// <param name="groupsModel">
        /// The groups model.
        /// </param>
        /// <param name="userInfoManager">
        /// The user info manager.
        /// </param>
        /// <param name="groupParticipantsModelCollection">
        /// The group participants model collection.
        /// </param>
        /// <param name="responseGenerator">
        /// The response generator to use to create new responses.
        /// </param>
        protected AbstractGroupInfoSubscription(IGroupModelCollection groupsModel, IGroupParticipantsModelCollection groupParticipantsModelCollection, IUserInfoManager userInfoManager, IPersistentResponseGenerator responseGenerator) : base(responseGenerator)
        {
            AssertionHelper.NotNull(groupsModel, "groupsModel");
            AssertionHelper.NotNull(groupParticipantsModelCollection, "groupParticipantsModelCollection");
            AssertionHelper.NotNull(userInfoManager, "userInfoManager");

            this.GroupsModel = groupsModel;
            this.groupParticipantsModelCollection = groupParticipantsModelCollection;
            this.userInfoManager = userInfoManager;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the instance of IGroupsModel.
        /// </summary>
        protected IGroupModelCollection GroupsModel { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Flushes all the group update responses.
        /// </summary>
        /// <param name="groupId">
        /// The group ID.
        /// </param>
        /// <returns>
        /// The group update responses.
        /// </returns>
        public override IEnumerable<IPersistentResponse> FlushGroupUpdatedResponses(string groupId)
        {
            AssertionHelper.NotNull(groupId, "groupId");

            // Filter out groups that this subscription doesn't subscribe to.
            if (!this.SubscribedGroupIds.Contains(groupId, System.StringComparer.OrdinalIgnoreCase))
            {
                return Enumerable.Empty<IPersistentResponse>();
            }

            return this.ResponseGenerator.FlushGroupUpdateResponses(groupId);
        }

        /// <summary>
        /// Flushes all the group participants update responses.
        /// </summary>
        /// <param name="groupId">
        /// The group ID.
        /// </param>
        /// <returns>
        /// The group participant update responses.
        /// </returns>
        public override IEnumerable<IPersistentResponse> FlushGroupParticipantsUpdatedResponses(string groupId)
        {
            AssertionHelper.NotNull(groupId, "groupId");

            // Filter out groups that this subscription doesn't subscribe to.
            if (!this.SubscribedGroupIds.Contains(groupId, System.StringComparer.OrdinalIgnoreCase))
            {
                return Enumerable.Empty<IPersistentResponse>();
            }

            var groupParticipantsUpdateResponses = this.ResponseGenerator.FlushGroupParticipantsUpdateResponses(groupId).ToList();
            var participantIdsToRequestInfo = groupParticipantsUpdateResponses.OfType<GroupParticipantsUpdateResponse>().SelectMany(r => r.GroupParticipantsUpdate.ParticipantUpdatesById.Keys).ToList();
            
            userInfoManager.GetUserInfo(participantIdsToRequestInfo);
            
            return
                groupParticipantsUpdateResponses.Concat(ResponseGenerator.FlushUsersUpdateResponses(participantIdsToRequestInfo, EnumerableUtilities.ToEnumerable(UserUpdateType.DisplayNameUpdate)));
        }

        /// <summary>
        /// Flushes all the group alias update responses.
        /// </summary>
        /// <param name="groupId">
        /// The group ID.
        /// </param>
        /// <returns>
        /// The group alias update responses.
        /// </returns>
        public override IEnumerable<IPersistentResponse> FlushGroupAliasUpdatedResponses(string groupId)
        {
            AssertionHelper.NotNull(groupId, "groupId");

            // Filter out groups that this subscription doesn't subscribe to.
            if (!this.SubscribedGroupIds.Contains(groupId, System.StringComparer.OrdinalIgnoreCase))
            {
                return Enumerable.Empty<IPersistentResponse>();
            }
            return this.ResponseGenerator.FlushGroupAliasUpdateResponses(groupId);
        }

        /// <summary>
        /// Flushes all the responses for user updates.
        /// </summary>
        /// <param name="userId">
        /// The ID of the user that was updated.
        /// </param>
        /// <returns>
        /// The user updated responses.
        /// </returns>
        public override IEnumerable<IPersistentResponse> FlushUserUpdatedResponses(string userId)
        {
            AssertionHelper.NotNull(userId, "userId");
            try
            {
                return IsUserInCurrentGroup(userId) ? ResponseGenerator.FlushStandardUserUpdateResponses(userId) : Enumerable.Empty<IPersistentResponse>();
            }
            catch (InvalidModelStateException e)
            {
                Logger.Error("Failed to flush user update responses for group info subscription because an invalid model state was detected.", e);
                return Enumerable.Empty<IPersistentResponse>();
            }
        }

        /// <summary>
        /// Flushes an implementation specific set of synchronization responses.
        /// </summary>
        /// <remarks>
        /// Implementations of <b>GenerateSynchronizationResponsesImplementationSpecific</b> are expected to
        /// promptly post responses via the <see cref="IPersistentResponseQueue"/> for an implementation specific set of resources.
        /// </remarks>
        public override IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            return this.SubscribedGroupIds.SelectMany(FlushSynchronizationResponses);
        }


        private IEnumerable<IPersistentResponse> FlushSynchronizationResponses(string groupId)
        {
            AssertionHelper.NotNull(groupId, "groupId");
            var participantIds = groupParticipantsModelCollection.GetParticipants(groupId).ToArray();
            userInfoManager.GetUserInfo(participantIds);

           return ResponseGenerator.FlushUsersUpdateResponses(participantIds, UserUpdateTypes).Concat(
                ResponseGenerator.FlushGroupUpdateResponses(groupId)).Concat(
                ResponseGenerator.FlushGroupAliasUpdateResponses(groupId)).Concat(
                ResponseGenerator.FlushGroupParticipantsUpdateResponses(groupId));
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// Determines whether or not a user is in the current conversation of the session model.
        /// </summary>
        /// <param name="userId">
        /// The user ID to check.
        /// </param>
        /// <returns>
        /// True if the user with the given ID is in the conversation of the session model; otherwise false.
        /// </returns>
        private bool IsUserInCurrentGroup(string userId)
        {
            AssertionHelper.NotNull(userId, "userId");

            return SubscribedGroupIds.Any(groupId => GroupsModel.HasModel(groupId) && groupParticipantsModelCollection.ParticipantExists(groupId, userId));
        }

        #endregion
    }
}
