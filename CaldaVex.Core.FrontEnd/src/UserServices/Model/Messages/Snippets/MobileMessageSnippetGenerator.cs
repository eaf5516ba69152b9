using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages.Snippets
{
    /// <summary>
    /// A message snippet generator for messages that truncates text that is too long.
    /// </summary>
    internal sealed class MobileMessageSnippetGenerator : AbstractMessageSnippetGenerator
    {
        #region Constants

        /// <summary>
        /// The whole snippet, suffix included, is at most this many characters long.
        /// </summary>
        private const int MessageSnippetLength = 20;
        private const string MessageSnippetContinuationSuffix = "...";

        #endregion

        #region Construction

        /// <summary>
        /// Initialized as new instance of the MobileMessageSnippetGenerator class.
        /// </summary>
        /// <param name="messageContentDisplayTextFormatter">
        /// The formatter of message content into a display text string.
        /// </param>
        public MobileMessageSnippetGenerator(IMessageFormatter<IMessageContent, string> messageContentDisplayTextFormatter) :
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
            // Null content is refused; content the formatter returns null for becomes an empty
            // snippet.
            AssertionHelper.NotNull(messageContent, "messageContent");

            // The formatter throws ArgumentException for content that is neither story nor message
            // content.
            var formattedText = MessageContentDisplayTextFormatter.Format(messageContent);
            if (formattedText == null){
                return string.Empty;
            }

            return TrimFormattedText(formattedText);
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
            // The message itself is checked, but its Content is passed on unchecked.
            AssertionHelper.NotNull(message, "message");

            var formattedText = MessageContentDisplayTextFormatter.Format(message.Content);
            if (formattedText == null){
                return string.Empty;
            }

            return TrimFormattedText(formattedText);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Trims the specified string if required and returns an appropriate snippet.
        /// </summary>
        private static string TrimFormattedText(string formattedText)
        {
            // Text of 20 characters or fewer is returned as it is; only longer text is cut.
            if (!string.IsNullOrEmpty(formattedText)
                && formattedText.Length > MessageSnippetLength)
            {
                // The suffix counts toward the limit: 17 characters are kept and "..." is added,
                // so a 25-character text becomes 20 characters. The cut is by UTF-16 code unit, so
                // it can split a surrogate pair.
                return formattedText.Substring(0, MessageSnippetLength - MessageSnippetContinuationSuffix.Length) + MessageSnippetContinuationSuffix;
            }

            return formattedText;
        }

        #endregion
    }
}
