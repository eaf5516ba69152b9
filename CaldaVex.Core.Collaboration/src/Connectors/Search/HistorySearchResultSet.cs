using System.Linq;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Collaboration.Connectors.Search {

    /// <summary>
    /// A set of search results for history searches..
    /// </summary>
    public class HistorySearchResultSet {
        /// <summary>
        /// 	Initializes a new instance of the <see cref="HistorySearchResultSet"/> class.
        /// </summary>
        /// <param name="chatId">The chat id.</param>
        /// <param name="messages">The messages.</param>
	    public HistorySearchResultSet(string chatId, IEnumerable<IMessage> messages) {
            // Unlike Messages, the chat ID must also be non-empty.
            AssertionHelper.NotNullOrEmpty(chatId, nameof(chatId));
            AssertionHelper.NotNull(messages, nameof(messages));

            this.ChatId = chatId;
            // A list is reused as it is and anything else is materialized once, so Last, First and
            // Count do not enumerate a lazy source again.
            var messagesList = messages as IList<IMessage> ?? messages.ToList();
            this.Messages = messagesList;

            // With no messages, MaxMessageId and MinMessageId stay null.
            if (messagesList.Any()) {
				// This assumes the messages are in ascending order, because the last one is taken
				// as the max and the first as the min.
				this.MaxMessageId = messagesList.Last().Id;
                this.MinMessageId = messagesList.First().Id;
            }

            // For example, three messages give Count=3, MinMessageId from the first message and
            // MaxMessageId from the third.
            this.Count = messagesList.Count();
        }

        public string ChatId { get; set; }
        public int Count { get; set; }
        public IMessageId MaxMessageId { get; set; }
        public IEnumerable<IMessage> Messages { get; set; }
        public IMessageId MinMessageId { get; set; }
    }
}
