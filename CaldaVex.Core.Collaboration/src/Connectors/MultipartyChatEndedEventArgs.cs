using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors {
	/// <summary>
	/// Represents a Multiparty chat that has closed
	/// </summary>
	public sealed class MultipartyChatEndedEventArgs : EventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="MultipartyChatEndedEventArgs"/> class.
		/// </summary>
		/// <param name="chatId">The chat identifier.</param>
		/// <param name="multipartyEndedReason">The multiparty ended reason.</param>
		public MultipartyChatEndedEventArgs(string chatId, MultipartyChatEndedReason multipartyEndedReason) {
			// Unlike most event args here, this one rejects an empty chat ID as well as null. The
			// ended reason is an enum and is stored without a check.
			AssertionHelper.NotNullOrEmpty(chatId, nameof(chatId));
			ChatId = chatId;
			MultipartyEndedReason = multipartyEndedReason;
		}

		/// <summary>
		/// Gets the chat identifier.
		/// </summary>
		public string ChatId { get; }

		/// <summary>
		/// Gets the multiparty ended reason.
		/// </summary>
		public MultipartyChatEndedReason MultipartyEndedReason { get; }
	}
}
