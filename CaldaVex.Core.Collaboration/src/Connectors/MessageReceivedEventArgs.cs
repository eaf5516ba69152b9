using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// 	Represents an event for a message being received.
	/// </summary>
	public sealed class MessageReceivedEventArgs : EventArgs {
		/// <summary>
		/// 	Initializes a new instance of the <see cref="MessageReceivedEventArgs" /> class.
		/// </summary>
		/// <param name="chatId">The chat's unique id.</param>
		/// <param name="message">The message is immutable read-only model.</param>
		public MessageReceivedEventArgs(string chatId, IMessage message) {
			// Both values must be non-null, and an empty chat ID is accepted.
			AssertionHelper.NotNull(chatId, nameof(chatId));
			AssertionHelper.NotNull(message, nameof(message));

			ChatId = chatId;
			// Held by reference. Handlers share the same message object.
			Message = message;
		}

		/// <summary>
		/// 	Gets the chat unique id.
		/// </summary>
		public string ChatId { get; }

		/// <summary>
		/// 	Gets a v9 message model.
		/// </summary>
		public IMessage Message { get; }
	}
}
