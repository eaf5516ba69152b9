namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Converts <see cref="IConversationContentProvider{T}"/> values into a plain text format suitable for archiving.
    /// </summary>
    internal sealed class PreviewConversationFormatter : IConversationFormatter
    {
        #region Fields

        private readonly IMessageFormatter<IMessageContent, string> plainTextMessageFormatter;

        #endregion

        #region Construction

        /// <summary>Initializes a new instance of the <see cref="PreviewConversationFormatter"/> class.</summary>
        /// <param name="plainTextMessageFormatter">The value of <see cref="plainTextMessageFormatter"/> to use.</param>
        public PreviewConversationFormatter(IMessageFormatter<IMessageContent, string> plainTextMessageFormatter)
        {
            // Validate our parameters
            AssertionHelper.NotNull(plainTextMessageFormatter, "plainTextMessageFormatter");

            // Set the value of our properties
            this.plainTextMessageFormatter = plainTextMessageFormatter;
        }

        #endregion

        #region IConversationFormatter interface

        /// <summary>
        /// Formats the specified message collection.
        /// </summary>
        /// <param name="messages">The messages.</param>
        /// <param name="participantsInfo">The participants information.</param>
        /// <returns>The formatted string.</returns>
        public string Format(IEnumerable<IMessage> messages, IDictionary<string, UserInfo> participantsInfo)
        {
            // Validate our parameters
            AssertionHelper.NotNull(messages, "messages");
            AssertionHelper.NotNull(participantsInfo, "participantsInfo");

            // Only the first two messages are formatted, joined as "a / b". A single message gives
            // its own text without a separator, and no messages give an empty string. Take stops
            // enumeration early.
            return string.Join(" / ", messages.Take(2).Select(message => this.plainTextMessageFormatter.Format(message.Content)));
        }

        #endregion
    }
}
