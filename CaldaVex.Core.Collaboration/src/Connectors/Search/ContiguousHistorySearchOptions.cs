/*
 * Base for searches anchored at one message in one chat. It adds the chat and message identifiers
 * to the limit, and construction rejects null for either.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Collaboration.Connectors.Search {

	public abstract class ContiguousHistorySearchOptions : HistorySearchOptions {

		protected ContiguousHistorySearchOptions(int limit, string chatId, IMessageId messageId) : base(limit) {
			AssertionHelper.NotNull(chatId, "chatId");
			AssertionHelper.NotNull(messageId, "messageId");

			ChatId = chatId;
			MessageId = messageId;
		}

		public string ChatId { get; set; }

		public IMessageId MessageId { get; set; }

	}

}
