using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages.Snippets
{
    /// <summary>
    /// A message snippet generator for messages.
    /// </summary>
    internal abstract class AbstractMessageSnippetGenerator : IMessageSnippetGenerator
    {
        #region Construction

        /// <summary>
        /// Initialized as new instance of the AbstractMessageSnippetGenerator class.
        /// </summary>
        /// <param name="messageContentDisplayTextFormatter">
        /// The formatter of message content into a display text string.
        /// </param>
        protected AbstractMessageSnippetGenerator(IMessageFormatter<IMessageContent, string> messageContentDisplayTextFormatter)
        {
            // Every subclass depends on this formatter, so a missing one is refused here rather
            // than when the first snippet is made.
            AssertionHelper.NotNull(messageContentDisplayTextFormatter, "messageContentDisplayTextFormatter");

            MessageContentDisplayTextFormatter = messageContentDisplayTextFormatter;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the formatter used to convert message content to a display text string.
        /// </summary>
        protected IMessageFormatter<IMessageContent, string> MessageContentDisplayTextFormatter { get; }

        #endregion

        #region IMessageSnippetGenerator Members

        /// <summary>
        /// Generates a message snippet for the specified message content and returns it.
        /// </summary>
        /// <param name="messageContent">The message content for which to generate a snippet.</param>
        /// <returns>
        /// The message snippet generated from the specified message.
        /// </returns>
        public abstract string GenerateSnippet(IMessageContent messageContent);

        /// <summary>
        /// Generates a message snippet for the specified message and returns it.
        /// </summary>
        /// <param name="message">The message for which to generate a snippet.</param>
        /// <returns>
        /// The message snippet generated from the specified message.
        /// </returns>
        public abstract string GenerateSnippet(IMessage message);

        #endregion
    }
}
