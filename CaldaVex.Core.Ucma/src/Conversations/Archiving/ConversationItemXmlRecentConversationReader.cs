/*
 * Turns the XML of an archived conversation item into ArchivedMessage values, with the newest
 * message first. The XML is parsed eagerly when ReadMessages is called, so malformed input fails
 * immediately. Messages are produced lazily while the result is enumerated, and each one is given
 * the next ordering ID from the supplied provider. Messages without a timestamp, sender, message
 * info or content are skipped, while a bad sequence ID or importance value falls back to a
 * default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    internal sealed class ConversationItemXmlRecentConversationReader : IConversationItemXmlRecentConversationReader
    {
        /// <summary>
        /// Only the argument checks and the document load run at call time. Parsing the messages,
        /// and taking ordering IDs, happens each time the returned sequence is enumerated.
        /// </summary>
        public IEnumerable<ArchivedMessage> ReadMessages(string conversationItemXml, IOrderingIdProvider messageOrderingIdProvider)
        {
            AssertionHelper.NotNullOrEmpty(conversationItemXml, "conversationItemXml");
            AssertionHelper.NotNull(messageOrderingIdProvider, "messageOrderingIdProvider");
            return DoReadMessages(LoadDocument(conversationItemXml), messageOrderingIdProvider);
        }

        private static XDocument LoadDocument(string conversationItemXml)
        {
            try
            {
                // Malformed XML is rethrown as an ArgumentException that includes the input text
                // and keeps the parser error as the inner exception.
                return XDocument.Load(new StringReader(conversationItemXml));
            }
            catch (XmlException exception)
            {
                throw new ArgumentException("Unable to read messages from conversation item XML '" + conversationItemXml + "' as the given XML was malformed. See the inner exception for details.",
                    exception);
            }
        }

        private static string GetMessageContentType(XElement messageInfoElement)
        {
            string messageContentType = messageInfoElement.Attribute("type")?.Value;
            // A missing or empty type attribute defaults to "text/plain".
            return string.IsNullOrEmpty(messageContentType) ? "text/plain" : messageContentType;
        }

        /// <summary>
        /// Because this is an iterator, its assertions run only when enumeration begins.
        /// </summary>
        private static IEnumerable<ArchivedMessage> DoReadMessages(XDocument document, IOrderingIdProvider messageOrderingIdProvider)
        {
            AssertionHelper.NotNull(document, "document");
            AssertionHelper.NotNull(messageOrderingIdProvider, "messageOrderingIdProvider");
            XNamespace convItemsNamespace = XNamespace.Get("http://schemas.microsoft.com/2008/10/sip/convItems");
            // Only the last conversationXml element in the document is read. If there is none, the
            // result is an empty sequence.
            XElement conversationXmlElement = document?.Descendants(convItemsNamespace.GetName("conversationXml")).LastOrDefault();
            if (conversationXmlElement == null)
            {
                yield break;
            }
            // Reversing document order puts the last received message first, so it receives the
            // earliest ordering ID.
            IEnumerable<XElement> imReceivedElements = conversationXmlElement.Descendants(convItemsNamespace.GetName("imReceived")).Reverse();
            foreach (XElement imReceivedElement in imReceivedElements)
            {
                var receivedTimeStampAttribute = imReceivedElement.Attribute("ts");
                var fromAttribute = imReceivedElement.Attribute("from");
                var messageInfoElement = imReceivedElement.Element(convItemsNamespace.GetName("messageInfo"));
                // All three parts are required, and a message missing any of them is skipped.
                if ((receivedTimeStampAttribute == null) || (fromAttribute == null) || (messageInfoElement == null))
                {
                    Logger.Verbose("Skipping archived message '{0}' in conversation item XML as one or more required attributes does not exist.", imReceivedElement);
                    continue;
                }
                DateTime timeStamp;
                if (!DateTime.TryParse(receivedTimeStampAttribute.Value, out timeStamp))
                {
                    Logger.Verbose("Skipping archived message '{0}' in conversation item XML as the timestamp value '{1}' is not a valid timestamp.", imReceivedElement,
                        receivedTimeStampAttribute.Value);
                    continue;
                }
                // A parsed time carrying an offset, or with no zone, is converted to UTC here, so
                // every message timestamp is universal time.
                timeStamp = timeStamp.ToUniversalTime();
                string senderId = fromAttribute.Value;
                if (string.IsNullOrEmpty(senderId))
                {
                    Logger.Verbose("Skipping archived message '{0}' in conversation item XML as the sender has not been specified.", imReceivedElement);
                    continue;
                }
                string contentType = GetMessageContentType(messageInfoElement);
                // Value joins all the text inside messageInfo, including the text of any nested
                // elements.
                string contents = messageInfoElement.Value;
                if (string.IsNullOrEmpty(contents))
                {
                    Logger.Verbose("Skipping archived message '{0}' in conversation item XML as the message has no content.", imReceivedElement);
                    continue;
                }
                string messageId = messageInfoElement.Attribute("msgid")?.Value;
                string sequenceId = messageInfoElement.Attribute("sequenceid")?.Value;
                // The sequence ID stays 0 when the attribute is absent. A failed parse also leaves
                // it at 0.
                long parsedSequenceId = 0;
                if ((sequenceId != null) && (!long.TryParse(sequenceId, out parsedSequenceId)))
                {
                    Logger.Verbose("Ignoring sequence ID for archived message '{0}' in conversation item XML as the sequence ID attribute value '{1}' could not be parsed.", imReceivedElement,
                        sequenceId);
                }
                string isImportantAttribute = messageInfoElement.Attribute("isImportant")?.Value;
                // The importance flag is false when the attribute is absent or cannot be parsed as
                // a Boolean.
                bool isImportant = false;
                if ((isImportantAttribute != null) && (!bool.TryParse(isImportantAttribute, out isImportant)))
                {
                    Logger.Verbose("Ignoring importance for archived message '{0}' in conversation item XML as the sequence ID attribute value '{1}' could not be parsed.", imReceivedElement,
                        isImportantAttribute);
                }
                // A new ordering ID is taken only for messages that pass every check, so skipped
                // elements use no IDs.
                yield return new ArchivedMessage(messageId, messageOrderingIdProvider.GetNextOrderingId(), parsedSequenceId, timeStamp, senderId, contentType, contents, isImportant);
            }
        }
    }
}
