using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages.Snippets
{
    /// <summary>
    /// A message snippet generator for messages that does not truncate the formatted text.
    /// </summary>
    internal sealed class FullTextMessageSnippetGenerator : AbstractMessageSnippetGenerator
    {
        #region Construction

        /// <summary>
        /// Initialized as new instance of the FullTextMessageSnippetGenerator class.
        /// </summary>
        /// <param name="messageContentDisplayTextFormatter">
        /// The formatter of message content into a display text string.
        /// </param>
        public FullTextMessageSnippetGenerator(IMessageFormatter<IMessageContent, string> messageContentDisplayTextFormatter) :
            base(messageContentDisplayTextFormatter)
        {
        }

        #endregion

        #region AbstractMessageSnippetGenerator Overrides

        /// <summary>
        /// Generates a message snippet for the specified message content and returns it.
        /// </summary>
        /// <param name="messageContent">The message content for which to generate a snippet.</param>
        /// <returns>
        /// The message snippet generated from the specified message.
        /// </returns>
        public override string GenerateSnippet(IMessageContent messageContent)
        {
            // Null content is refused; a null result from the formatter becomes an empty string,
            // so callers never get null.
            AssertionHelper.NotNull(messageContent, "messageContent");

            return MessageContentDisplayTextFormatter.Format(messageContent) ?? string.Empty;
        }

        /// <summary>
        /// Generates a message snippet for the specified message and returns it.
        /// </summary>
        /// <param name="message">The message for which to generate a snippet.</param>
        /// <returns>
        /// The message snippet generated from the specified message.
        /// </returns>
        public override string GenerateSnippet(IMessage message)
        {
            AssertionHelper.NotNull(message, "message");

            // No length limit is applied here, unlike the mobile generator.
            return MessageContentDisplayTextFormatter.Format(message.Content) ?? string.Empty;
        }

        #endregion
    }
}
