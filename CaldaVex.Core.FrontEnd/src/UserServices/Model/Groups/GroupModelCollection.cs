/*
 * Owns the group models keyed by group ID, together with each group's participant, conversation
 * and alias models, which it adds and removes along with the group. Adding creates those sibling
 * models first and passes them to the factory, so every group model is built with its
 * collaborators in place. An existing ID can be added again only after that group has ended, and
 * then the old group and its siblings are removed first. Join and leave are forwarded to the model
 * for an existing ID.
 */
using System.Linq;

using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.GroupAlias;
using CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Groups
{
    internal sealed class GroupModelCollection : AbstractModelCollection<IGroupModel>, IGroupModelCollection
    {
        public GroupModelCollection(IGroupModelFactory groupModelFactory,
                                   IGroupParticipantsModelCollection groupParticipantsModelCollection,
                                   IConversationMessagesModelCollection conversationMessagesModelCollection,
                                   IGroupAliasModelCollection groupAliasModelCollection) : base("group models", "GroupModelCollection")
        {
            AssertionHelper.NotNull(groupModelFactory, "groupModelFactory");
            AssertionHelper.NotNull(groupParticipantsModelCollection, "groupParticipantsModelCollection");
            AssertionHelper.NotNull(conversationMessagesModelCollection, "conversationMessagesModelCollection");
            AssertionHelper.NotNull(groupAliasModelCollection, "groupAliasModelCollection");

            this.groupModelFactory = groupModelFactory;
            this.groupParticipantsModelCollection = groupParticipantsModelCollection;
            this.conversationMessagesModelCollection = conversationMessagesModelCollection;
            this.groupAliasModelCollection = groupAliasModelCollection;
        }

        /// <summary>
        /// Throws if no model exists for the ID; the join itself runs asynchronously inside the
        /// model, so this returns before the group is joined.
        /// </summary>
        public void JoinGroup(string groupId)
        {
            AssertionHelper.NotNull(groupId, "groupId");

            if (HasModel(groupId) == false)
            {
                throw new InvalidModelStateException("Cannot join group with ID '" + groupId +
                                                     "' as the group does not exist.");
            }

            GetModel(groupId).Join();
        }

        public void AddGroup(string groupId, string lastKnownGroupName)
        {
            AssertionHelper.NotNull(groupId, "groupId");

            DoAddGroup(groupId, lastKnownGroupName, "add");
        }

        /// <summary>
        /// The freshly created model starts in Initial, so the join transition it then requests is
        /// allowed.
        /// </summary>
        public void AddAndJoinGroup(string groupId, string lastKnownGroupName)
        {
            AssertionHelper.NotNull(groupId, "groupId");

            DoAddGroup(groupId, lastKnownGroupName, "add and join");

            JoinGroup(groupId);
        }

        public void LeaveGroup(string groupId)
        {
            AssertionHelper.NotNull(groupId, "groupId");

            if (HasModel(groupId) == false)
            {
                throw new InvalidModelStateException("Cannot leave group with ID '" + groupId +
                                                     "' as the group does not exist.");
            }

            GetModel(groupId).Leave();
        }

        /// <summary>
        /// Removes the group model first, then the participant, conversation and alias models
        /// stored under the same ID.
        /// </summary>
        public void RemoveGroup(string groupId)
        {
            AssertionHelper.NotNull(groupId, "groupId");

            RemoveModel(groupId);

            groupParticipantsModelCollection.RemoveGroup(groupId);
            conversationMessagesModelCollection.RemoveConversation(groupId);
            groupAliasModelCollection.RemoveGroup(groupId);
        }

        /// <summary>
        /// Disposing the model detaches it from connector events, so a group model cleaned up by
        /// the base collection stops reacting to kicks and property updates.
        /// </summary>
        protected override void CleanUpModel(IGroupModel model)
        {
            AssertionHelper.NotNull(model, "model");

            model.Dispose();
        }

        /// <summary>
        /// For an ID already present, only an Ended model may be replaced: a group whose join
        /// failed or that was kicked can be added again, while one in Initial, Joining, Joined or
        /// Leaving causes InvalidModelStateException.
        /// </summary>
        private void DoAddGroup(string groupId, string lastKnownGroupName, string operationDescription)
        {
            AssertionHelper.NotNull(groupId, "groupId");
            AssertionHelper.NotNull(operationDescription, "operationDescription");

            if (HasModel(groupId))
            {
                IGroupModel existingGroupModel = GetModel(groupId);

                if (existingGroupModel.State != GroupState.Ended)
                {
                    throw new InvalidModelStateException("Cannot " + operationDescription + " group with ID '" + groupId +
                                                         "' as the group already exists.");
                }

                Logger.Verbose("Performing operation to {0} group '{1}' by first removing the existing group as it is ended.",
                               operationDescription, groupId);

                RemoveGroup(groupId);
            }

            // Participants are created before the alias model because the alias model is built
            // from them; the conversation is added with the group ID for both arguments and
            // fetched back for the factory.
            IGroupParticipantsModel groupParticipantsModel = groupParticipantsModelCollection.AddGroup(groupId);
            conversationMessagesModelCollection.AddConversation(groupId, groupId);
            IGroupAliasModel groupAliasModel = groupAliasModelCollection.AddGroup(groupId, groupParticipantsModel);

            IGroupModel groupModel = groupModelFactory.CreateGroupModel(groupId,
                                                                        lastKnownGroupName,
                                                                        groupParticipantsModel,
                                                                        conversationMessagesModelCollection.GetModel(groupId),
                                                                        groupAliasModel);

            // Registered only after all sibling models exist, so a lookup never finds a group
            // model without them.
            AddModel(groupId, groupModel);
        }

        private readonly IGroupModelFactory groupModelFactory;
        private readonly IGroupParticipantsModelCollection groupParticipantsModelCollection;
        private readonly IConversationMessagesModelCollection conversationMessagesModelCollection;
        private readonly IGroupAliasModelCollection groupAliasModelCollection;
    }
}
