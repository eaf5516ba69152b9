using System;
using System.Collections.Generic;

using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages.Snippets
{
    /// <summary>
    /// A formatter of message content to display message part text.
    /// </summary>
    public sealed class MessageContentToDisplayTextFormatter : IMessageFormatter<IMessageContent, string>
    {
        #region Fields

        /// <summary>
        /// The part formatter is shared by every call to Format.
        /// </summary>
        private readonly MessagePartToDisplayTextFormatter contentFormatter;

        #endregion
        
        #region Construction

        /// <summary>
        /// Initializes an instance of the MessageContentToDisplayTextFormatter class.
        /// </summary>
        public MessageContentToDisplayTextFormatter()
        {
            this.contentFormatter = new MessagePartToDisplayTextFormatter();
        }

        #endregion

        #region IMessageFormatter<IMessageContent,string> Members

        /// <summary>
        /// Formats the specified message content and yields a <see cref="string"/> representation.
        /// </summary>
        public string Format(IMessageContent message)
        {
            AssertionHelper.NotNull(message, "message");

            // Source stays null unless the content is one of the two types below.
            IEnumerable<IMessagePart> source = null;

            if (message is StoryContent)
            {
                source = ((StoryContent)message).Body;
            }

            // When content is both types, this test runs last and the message body replaces the
            // story body.
            if (message is MessageContent)
            {
                source = ((MessageContent)message).Body;
            }

            // Any other content type causes an exception rather than empty text.
            if (source == null)
            {
                // The message appears in the exception text through its ToString.
                throw new ArgumentException(string.Format("Cannot format unrecognized message content type '{0}'.", message));
            }

            return contentFormatter.Format(source);
        }

        #endregion
    }
}
