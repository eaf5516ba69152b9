using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Messages;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Interface implemented by group sessions.
	/// </summary>
	public interface IGroupSession : IDisposable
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
		/// Occurs when a session's participant privileges are changed
		/// </summary>
		event EventHandler<GroupParticipantPrivilegeChangedEventArgs> GroupParticipantPrivilegeChanged;

		/// <summary>
		/// Occurs when the local party is removed from a chat session.
		/// </summary>
		event EventHandler<GroupKickedEventArgs> GroupSessionKicked;

		/// <summary>
		/// Asynchronously joins this chat.
		/// </summary>
		/// <returns>The result of joining this chat.</returns>
		Task<JoinGroupResult> JoinAsync();

		/// <summary>
		/// Asynchronously leaves this chat.
		/// </summary>
		Task LeaveAsync();

		/// <summary>
		/// Sends a message to this chat.
		/// </summary>
		/// <param name="message">The message to be sent.</param>
		/// <param name="metadata">The metadata to attach to the sent message.</param>
		Task<IMessage> SendMessageAsync(IMessageContent message, IEnumerable<IMessageMetadata> metadata);

		/// <summary>
		/// Gets chat history for this chat.
		/// </summary>
		/// <param name="lines">
		/// The number of chat history messages to return.
		/// </param>
		Task<IEnumerable<IMessage>> GetChatHistoryAsync(int lines);
	}
}
