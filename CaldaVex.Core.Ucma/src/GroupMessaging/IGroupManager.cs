using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Groups;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Interface describing a manager of group sessions.
	/// </summary>
	internal interface IGroupManager : IDisposable
	{
		/// <summary>
		/// Occurs when a group message is received.
		/// </summary>
		event EventHandler<MessageReceivedEventArgs> MessageReceived;

		/// <summary>
		/// Occurs when a session's properties are changed
		/// </summary>
		event EventHandler<GroupPropertiesChangedEventArgs> GroupPropertiesChanged;

		/// <summary>
		/// Occurs when a session's participants are changed
		/// </summary>
		event EventHandler<GroupParticipantChangedEventArgs> GroupParticipantsChanged;

		/// <summary>
		/// Occurs when a session's participants privileges are changed
		/// </summary>
		event EventHandler<GroupParticipantPrivilegeChangedEventArgs> GroupParticipantPrivilegeChanged;

		/// <summary>
		/// Occurs when the local party is removed from a chat session.
		/// </summary>
		event EventHandler<GroupKickedEventArgs> GroupKicked;

		/// <summary>
		/// Gets the identifier of persistent chat room for the group with the given name.
		/// </summary>
		/// <param name="groupName">Name of the group.</param>
		/// <returns>The group identifier.</returns>
		Task<string> GetGroupIdByNameAsync(string groupName);

		/// <summary>
		/// Asynchronously gets the group metadata for a given persistent chat room.
		/// </summary>
		/// <param name="groupId">The group's unique identifier.</param>
		/// <returns>The group's metadata.</returns>
		Task<IEnumerable<IGroupMetadata>> GetGroupMetadataAsync(string groupId);
		
		/// <summary>
		/// Asynchronously joins the specified persistent chat room.
		/// </summary>
		/// <param name="groupId">The group identifier of the group to join.</param>
		/// <returns>The result of joining the specified group.</returns>
		Task<JoinGroupResult> JoinGroupAsync(string groupId);
		
		/// <summary>
		/// Asynchronously leaves the specified persistent chat room.
		/// </summary>
		/// <param name="groupId">The group identifier of the group to leave.</param>
		Task LeaveGroupAsync(string groupId);
		
		/// <summary>
		/// Sends a message to the specified group.
		/// </summary>
		/// <param name="groupId">The group identifier to send the message to.</param>
		/// <param name="message">The message to be sent.</param>
		/// <param name="metadata">The metadata to attach to the sent message.</param>
		Task<IMessage> SendMessageAsync(string groupId, IMessageContent message, IEnumerable<IMessageMetadata> metadata);

		/// <summary>
		/// Gets chat history for the chat with the given group identifier.
		/// </summary>
		/// <param name="groupId">The group identifier.</param>
		/// <param name="lines">The number of chat history messages to return.</param>
		/// <returns>A sequence of messages representing the chat history.</returns>
		Task<IEnumerable<IMessage>> GetChatHistoryAsync(string groupId, int lines);
	}
}
