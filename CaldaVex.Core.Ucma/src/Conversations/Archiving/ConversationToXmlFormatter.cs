namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml;

    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Converts <see cref="IConversationContentProvider{T}"/> values into a XML format suitable for archiving.
    /// </summary>
    internal sealed class ConversationToXmlFormatter : IExtendedConversationFormatter
    {
        #region Constants

        /// <summary>The conversation XML tag name.</summary>
        private const string ConversationXmlTagName = "conversationXml";

        #endregion

        #region Fields

        private readonly IMessageFormatter<IMessageContent, string> rtfMessageFormatter;
        private readonly IMessageSequencePropertiesProvider messageSequencePropertiesProvider;


        #endregion

        #region Construction

        /// <summary>Initializes a new instance of the <see cref="ConversationToXmlFormatter"/> class.</summary>
        /// <param name="rtfMessageFormatter">The value of <see cref="rtfMessageFormatter"/> to use.</param>
        /// <param name="messageSequencePropertiesProvider">The value of <see cref="messageSequencePropertiesProvider"/> to use.</param>
        public ConversationToXmlFormatter(
            IMessageFormatter<IMessageContent, string> rtfMessageFormatter,
            IMessageSequencePropertiesProvider messageSequencePropertiesProvider)
        {
            // Validate our parameters
            AssertionHelper.NotNull(rtfMessageFormatter, "rtfMessageFormatter");
            // Don't validate the messageSequencePropertiesProvider here as it is allowed to be null

            // Set the value of our properties
            this.rtfMessageFormatter = rtfMessageFormatter;
            this.messageSequencePropertiesProvider = messageSequencePropertiesProvider;
        }
        #endregion

        #region IExtendedConversationFormatter interface

        /// <summary>
        /// Formats the specified message collection.
        /// </summary>
        /// <param name="messages">The messages.</param>
        /// <param name="participantsInfo">The participants information.</param>
        /// <param name="existingFormattedConversation">The existing formatted conversation.</param>
        /// <returns>The formatted string.</returns>
        public string Format(
            IEnumerable<IMessage> messages,
            IDictionary<string, UserInfo> participantsInfo,
            string existingFormattedConversation)
        {
            // Validate our parameters
            AssertionHelper.NotNull(messages, "messages");
            AssertionHelper.NotNull(participantsInfo, "participantsInfo");
            // Don't validate the existingFormattedConversation here as it is allowed to be null

            StringBuilder stringBuilder = new StringBuilder();
            using (XmlWriter xmlWriter = XmlWriter.Create(stringBuilder, new XmlWriterSettings { Encoding = new UTF8Encoding(false), OmitXmlDeclaration = true }))
            {
                WriteDocumentStart(xmlWriter);
                // Earlier conversationXml blocks are written before the new one. This keeps the
                // archived history in chronological order, with new messages appended last.
                WriteExistingConversations(xmlWriter, existingFormattedConversation);
                this.WriteMessages(xmlWriter, messages, participantsInfo);
                WriteDocumentEnd(xmlWriter);
            }

            return stringBuilder.ToString();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Writes the XML document opening tags.
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        private static void WriteDocumentStart(XmlWriter xmlWriter)
        {
            AssertionHelper.NotNull(xmlWriter, "xmlWriter");

            xmlWriter.WriteStartDocument();
            xmlWriter.WriteStartElement("conversations", "http://schemas.microsoft.com/2008/10/sip/convItems");
            // The root element carries a fixed minSupportedClientVersion attribute with every
            // output.
            xmlWriter.WriteAttributeString("minSupportedClientVersion", "3.0.0.0");
        }

        /// <summary>
        /// Writes the XML document closing tags.
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        private static void WriteDocumentEnd(XmlWriter xmlWriter)
        {
            AssertionHelper.NotNull(xmlWriter, "xmlWriter");

            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndDocument();
        }

        /// <summary>
        /// Writes the existing conversations.
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        /// <param name="existingFormattedConversation">The existing formatted conversation.</param>
        private static void WriteExistingConversations(XmlWriter xmlWriter, string existingFormattedConversation)
        {
            AssertionHelper.NotNull(xmlWriter, "xmlWriter");

            // Null or empty existing content is treated as no history, and only the new messages
            // are written.
            if (string.IsNullOrEmpty(existingFormattedConversation))
            {
                return;
            }

            try
            {
                using (XmlReader xmlReader = XmlReader.Create(new StringReader(existingFormattedConversation), null))
                {
                    // If there is no conversationXml element, nothing earlier is copied.
                    if (!xmlReader.ReadToDescendant(ConversationXmlTagName))
                    {
                        return;
                    }

                    // WriteNode copies the entire element and leaves the reader on the node after
                    // it. The loop tests Name first because that next node may already be another
                    // conversationXml sibling, and calling ReadToNextSibling would skip it.
                    xmlWriter.WriteNode(xmlReader, false);
                    while (string.Equals(xmlReader.Name, ConversationXmlTagName, StringComparison.Ordinal) ||
                           xmlReader.ReadToNextSibling(ConversationXmlTagName))
                    {
                        xmlWriter.WriteNode(xmlReader, false);
                    }
                }
            }
            catch (XmlException ex)
            {
                // Malformed history is only logged, and the new messages are still written.
                // Elements copied before the error stay in the output, so a partly copied history
                // is possible.
                Logger.Verbose(
                    "Failed to format existing conversation content as it contained malformed XML. See the exception for details.",
                    ex);
            }
        }

        /// <summary>
        /// Writes the messages.
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        /// <param name="messages">The messages.</param>
        /// <param name="participantsInfo">The participants information.</param>
        private void WriteMessages(XmlWriter xmlWriter, IEnumerable<IMessage> messages, IDictionary<string, UserInfo> participantsInfo)
        {
            // Validate our parameters
            AssertionHelper.NotNull(xmlWriter, "xmlWriter");
            AssertionHelper.NotNull(messages, "messages");
            AssertionHelper.NotNull(participantsInfo, "participantsInfo");

            // All messages from this call go into a single new conversationXml element, even when
            // the collection is empty.
            xmlWriter.WriteStartElement(ConversationXmlTagName);

            // The counter starts at -1, so the first message with no sequence properties gets 0
            // and is marked firstMessage.
            var sequenceId = -1L;
            foreach (var message in messages)
            {
                var userInfo = participantsInfo.ContainsKey(message.SenderId) ? participantsInfo[message.SenderId] : null;
                var from = userInfo?.EmailAddress ?? message.SenderId;
                // Unlike the HTML formatter, these fallbacks use ?? only, so an empty e-mail
                // address or display name is written as it is. The from value is used only as the
                // display-name fallback, and the from attribute always holds the raw sender id.
                var displayName = userInfo?.DisplayName ?? from;

                var id = string.Empty;
                // The provider may be null. In that case the ids are numbered from 0 in message
                // order and msgid stays empty.
                var sequenceProperties = this.messageSequencePropertiesProvider?.GetSequenceProperties(message);
                if (sequenceProperties != null)
                {
                    id = sequenceProperties.Id ?? string.Empty;
                    // When provider properties are present, they set the counter. A later message
                    // without properties continues from that value plus one.
                    sequenceId = sequenceProperties.SequenceId;
                }
                else
                {
                    sequenceId++;
                }

                xmlWriter.WriteStartElement("imReceived", "http://schemas.microsoft.com/2008/10/sip/convItems");
                // The "s" specifier plus a literal Z labels the timestamp as UTC but does not
                // convert it. The Timestamp value is assumed to already be in UTC.
                xmlWriter.WriteAttributeString("ts", string.Format("{0:s}Z", message.Timestamp));
                xmlWriter.WriteAttributeString("from", message.SenderId);
                xmlWriter.WriteAttributeString("displayName", displayName);
                xmlWriter.WriteAttributeString("firstMessage", sequenceId == 0 ? "true" : "false");
                xmlWriter.WriteAttributeString("type", "text/rtf");

                xmlWriter.WriteStartElement("messageInfo");
                xmlWriter.WriteAttributeString("type", "text/rtf");
                xmlWriter.WriteAttributeString("msgid", id);
                // ToString on a long uses the current culture, which for an integer only affects
                // how a negative sign is written.
                xmlWriter.WriteAttributeString("sequenceid", sequenceId.ToString());

                // WriteString escapes the RTF text, so markup characters in messages are stored as
                // text and are not parsed as XML.
                xmlWriter.WriteString(
                    this.rtfMessageFormatter.Format(message.Content));
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteEndElement();
        }
        #endregion
    }
}
