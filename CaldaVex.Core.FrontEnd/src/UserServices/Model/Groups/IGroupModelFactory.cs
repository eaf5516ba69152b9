namespace CaldaVex.Core.FrontEnd.UserServices.Model.Groups
{
    using GroupAlias;
    using Messages;
    using GroupParticipants;

    /// <summary>
    /// A factory for producing <see cref="IGroupModel"/> instances.
    internal interface IGroupModelFactory
    {
        /// <summary>
        /// Create a <see cref="IGroupModel"/>.
        /// <param name="groupId">The connector assigned id of the group this model will represent.</param>
        /// <param name="lastKnownGroupName">The most recently known group name.</param>
        /// <param name="groupParticipantsModel">The participants model corresponding to this group.</param>
        /// <param name="conversationMessagesModel">Conversation messages model corresponding to this group.</param>
        /// <param name="groupAliasModel">The model that maintains the user's own alias for the group.</param>
        /// <returns>A model representing a group.</returns>
        IGroupModel CreateGroupModel(string groupId, string lastKnownGroupName, IGroupParticipantsModel groupParticipantsModel, IConversationMessagesModel conversationMessagesModel, IGroupAliasModel groupAliasModel);
    }
}
