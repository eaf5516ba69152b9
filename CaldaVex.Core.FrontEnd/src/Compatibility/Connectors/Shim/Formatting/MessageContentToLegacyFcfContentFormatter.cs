/*
 * Converts a story or plain message into a legacy Fcf formatted message. Format reads the body
 * parts and alert flag, plus the subject for stories. It hands the parts to a
 * MessagePartToLegacyFcfContentFormatter, which is built once per instance from the connector. It
 * then wraps the result in a story object when a subject was found, or in a plain message object
 * otherwise.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;


namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim.Formatting
{
    public sealed class MessageContentToLegacyFcfContentFormatter : IMessageFormatter<IMessageContent, BaseLegacyFcfFormattedMessage>
    {
        private readonly MessagePartToLegacyFcfContentFormatter contentFormatter;

        public MessageContentToLegacyFcfContentFormatter(IShimmableConnector connector)
        {
            AssertionHelper.NotNull(connector, "connector");

            this.contentFormatter = new MessagePartToLegacyFcfContentFormatter(connector);
        }

        public BaseLegacyFcfFormattedMessage Format(IMessageContent message)
        {
            AssertionHelper.NotNull(message, "message");

            string storySubject = null;
            IEnumerable<IMessagePart> formattableMessageParts = null;
            bool isAlert = false;

            var story = message as StoryContent;
            if (story != null)
            {
                formattableMessageParts = story.Body;
                storySubject = story.Subject;
                isAlert = story.IsAlert;
            }

            var messageContent = message as MessageContent;
            if (messageContent != null)
            {
                formattableMessageParts = messageContent.Body;
                isAlert = messageContent.IsAlert;
            }

            // Stays null when the input is neither StoryContent nor MessageContent, and also when
            // a recognized input has a null Body, so both cases throw here.
            if (formattableMessageParts == null)
            {
                throw new ArgumentException(string.Format("Cannot format unrecognized message content type '{0}'.", message));
            }

            // The cast routes the call through the AbstractMessageFormatter base typing, which
            // takes the whole part sequence at once.
            var formattedContent = ((AbstractMessageFormatter<IEnumerable<IMessagePart>, IMessagePart, string, string>)this.contentFormatter).Format(formattableMessageParts);
            // A story whose Subject is null falls through and is returned as a plain
            // LegacyFcfFormattedMessage.
            if (storySubject != null)
            {
                return new LegacyFcfFormattedStory(storySubject, formattedContent, isAlert);
            }

            return new LegacyFcfFormattedMessage(formattedContent, isAlert);
        }
    }
}
