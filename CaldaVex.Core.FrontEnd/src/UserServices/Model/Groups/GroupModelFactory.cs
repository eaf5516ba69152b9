using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.FrontEnd.UserServices.Model.GroupAlias;
using CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Groups
{
	/// <summary>
	/// Implementation of group model factory.
	/// </summary>
	internal sealed class GroupModelFactory : IGroupModelFactory
	{
		private readonly IConnector connector;

		/// <summary>
		/// Constructs.
		/// The argument must not be <c>null</c>.
		/// </summary>
		/// <param name="connector">
		/// The connector to connect with.
		/// </param>
		public GroupModelFactory(IConnector connector)
		{
			// The connector is checked once here and shared by every group model this factory
			// creates.
			AssertionHelper.NotNull(connector, nameof(connector));

			this.connector = connector;
		}

		/// <summary>
		/// Creates a group model.
		/// All arguments except the last known group name must not be <c>null</c>.
		/// </summary>
		/// <param name="groupId">
		/// The ID of the group that the model represents.
		/// </param>
		/// <param name="lastKnownGroupName">
		/// The last known name of the group.
		/// </param>
		/// <param name="groupParticipantsModel">
		/// The model of the group participants.
		/// </param>
		/// <param name="conversationMessagesModel">
		/// The model of the conversation messages.
		/// </param>
		/// <param name="groupAliasModel">
		/// The model of the group alias.
		/// </param>
		/// <returns>
		/// The group model.
		/// </returns>
		public IGroupModel CreateGroupModel(string groupId, string lastKnownGroupName, IGroupParticipantsModel groupParticipantsModel, IConversationMessagesModel conversationMessagesModel, IGroupAliasModel groupAliasModel)
		{
			// The last known group name is not checked, so a model may be created with a null
			// name, for example for a group whose name was never received.
			AssertionHelper.NotNull(groupId, nameof(groupId));
			AssertionHelper.NotNull(groupParticipantsModel, nameof(groupParticipantsModel));
			AssertionHelper.NotNull(conversationMessagesModel, nameof(conversationMessagesModel));
			AssertionHelper.NotNull(groupAliasModel, nameof(groupAliasModel));

			// Each call builds a new model, so calling twice with the same group ID gives two
			// separate instances.
			return new GroupModel(groupId, lastKnownGroupName, connector, groupParticipantsModel, conversationMessagesModel, groupAliasModel);
		}
	}
}
