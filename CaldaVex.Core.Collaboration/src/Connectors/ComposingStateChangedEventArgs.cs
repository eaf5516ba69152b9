using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	///     Represents a typing notification or a paused typing notification. This is lost
	///     when the application restarts.
	/// </summary>
	public sealed class ComposingStateChangedEventArgs : EventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="ComposingStateChangedEventArgs"/> class.
		/// </summary>
		/// <param name="chatId">The chat identifier.</param>
		/// <param name="userId">The user identifier.</param>
		/// <param name="isComposing">if set to <c>true</c> [is composing].</param>
		public ComposingStateChangedEventArgs(string chatId, string userId, bool isComposing) {
			// Both IDs must be non-null, but empty strings are accepted.
			AssertionHelper.NotNull(chatId, nameof(chatId));
			AssertionHelper.NotNull(userId, nameof(userId));

			ChatId = chatId;
			UserId = userId;
			// False means that typing paused or stopped. The same args type carries both states.
			IsComposing = isComposing;
		}

		/// <summary>
		/// 	Gets the chat identifier.
		/// </summary>
		public string ChatId { get; }

		/// <summary>
		/// 	Gets the user identifier.
		/// </summary>
		public string UserId { get; }

		/// <summary>
		/// 	Gets a value indicating whether this user is currently typing.
		/// </summary>
		/// <value><c>true</c> if the user is composing; otherwise, <c>false</c>.</value>
		public bool IsComposing { get; }
	}
}
