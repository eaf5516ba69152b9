/*
 * Renders a sequence of chat messages into one HTML string for archiving: a fixed head with a
 * stylesheet, then one block per message showing the sender's display name, a short time and the
 * content produced by the injected message formatter. Format drives a single XmlWriter over a
 * StringBuilder through three steps that must run in order: the document start leaves html and
 * body open, the messages are written inside body, and the document end closes both. The message
 * blocks come from one mutable XElement template built once, whose sender, time and content slots
 * are refilled for each message before it is serialized. Sender ids are mapped through the
 * participants dictionary to a display name, with fallbacks when an entry or its fields are
 * missing.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using System.Collections.Generic;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;

    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Converts <see cref="IConversationContentProvider{T}"/> values into a HTML format suitable for archiving.
    /// </summary>
    internal sealed class ConversationToHtmlFormatter : IConversationFormatter
    {
        #region Fields

        /// <summary>
        /// Turns one message's content into XML nodes; WriteMessages places whatever it returns
        /// inside the paragraph of each message block, so its output becomes the visible message
        /// body in the archive.
        /// </summary>
        private readonly IMessageFormatter<IMessageContent, IEnumerable<XNode>> htmlMessageFormatter;

        #endregion

        #region Construction

        /// <summary>Initializes a new instance of the <see cref="ConversationToHtmlFormatter"/> class.</summary>
        /// <param name="htmlMessageFormatter">The value of <see cref="htmlMessageFormatter"/> to use.</param>
        public ConversationToHtmlFormatter(IMessageFormatter<IMessageContent, IEnumerable<XNode>> htmlMessageFormatter)
        {
            // Validate our parameters
            AssertionHelper.NotNull(htmlMessageFormatter, "htmlMessageFormatter");

            // Set the value of our properties
            this.htmlMessageFormatter = htmlMessageFormatter;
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

            StringBuilder stringBuilder = new StringBuilder();
            // The writer targets the StringBuilder, so the result is a string rather than bytes,
            // and no XML declaration is written, so the output starts directly at the html
            // element; the content type and charset are declared instead by the meta element in
            // the head.
            using (XmlWriter xmlWriter = XmlWriter.Create(stringBuilder, new XmlWriterSettings { Encoding = new UTF8Encoding(false), OmitXmlDeclaration = true }))
            {
                // These three calls share the one writer and must stay in this order:
                // WriteDocumentStart leaves html and body open, WriteMessages writes its blocks
                // into body, and WriteDocumentEnd closes exactly those two elements.
                WriteDocumentStart(xmlWriter);
                WriteMessages(xmlWriter, messages, participantsInfo);
                WriteDocumentEnd(xmlWriter);
            }

            // Read only after the using block has disposed the writer, which flushes its buffered
            // output into the StringBuilder; reading inside the block could return an incomplete
            // document.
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

            // Left open here and closed by the second WriteEndElement in WriteDocumentEnd; the
            // same namespace URI is also declared under the history prefix on the head and on each
            // message block.
            xmlWriter.WriteStartElement("html", "http://schemas.microsoft.com/2008/10/sip/convItems");
            // The head is built as a complete tree and serialized in one go; each Parent step
            // climbs from meta or style back to head, so the next element is added as a sibling.
            // The stylesheet goes in as an XML comment inside style, and its class names such as
            // im_sender, message_timestamp and messageInfo match the classes WriteMessages puts on
            // each message block.
            new XElement("head")
                .AddNamespace("xs", "http://www.w3.org/2001/XMLSchema")
                .AddNamespace("msxsl", "urn:schemas-microsoft-com:xslt")
                .AddNamespace("history", "http://schemas.microsoft.com/2008/10/sip/convItems")
                .AddNamespace("rtc", "urn:microsoft-rtc-xslt-functions")
                .AddElement("meta")
                .AddAttribute("http-equiv", "Content-Type")
                .AddAttribute("content", "text/html; charset=utf-8")
                .Parent
                .AddElement("style")
                .AddAttribute("type", "text/css")
                .AddComment(@"
@charset ""utf-8"";

body {
    margin-left: 11px;
    margin-top: 11px;
    margin-right: 11px;
    margin-bottom: 11px;
}

p {
    margin: 0;
    padding: 0;
}

.header {
    font-size: 16px;
    font-style: normal;
    line-height: 18px;
    font-weight: bold;
    font-variant: normal;
    text-transform: none;
    color: #000000;
    text-decoration: none;
    font-family: ""Segoe UI"";
}

.callDuration {
    font-family: ""Segoe UI"";
    font-size: 11px;
    font-style: normal;
    line-height: 18px;
    font-weight: normal;
    font-variant: normal;
    text-transform: none;
    color: #000000;
    text-decoration: none;
}

.notes_bkg {
    background-color: #e4eefc;
    border-bottom-width: 1px;
    border-bottom-style: solid;
    border-bottom-color: #b5c4df;
    vertical-align: middle;
    padding-top: 5px;
    padding-right: 8px;
    padding-bottom: 5px;
    padding-left: 20px;
}

.notes_title {
    font-family: ""Segoe UI"";
    font-size: 12px;
    font-style: normal;
    line-height: 18px;
    font-weight: bold;
    font-variant: normal;
    text-transform: none;
    color: #15429d;
    text-decoration: none;
}

.note_message {
    font-family: ""Segoe UI"";
    font-size: 11px;
    font-style: normal;
    line-height: 18px;
    font-weight: normal;
    font-variant: normal;
    text-transform: none;
    color: #15429d;
    text-decoration: none;
}

.list_name {
    font-family: ""Segoe UI"";
    font-size: 12px;
    font-style: normal;
    font-weight: bold;
    font-variant: normal;
    text-transform: none;
    color: #000000;
    text-decoration: none;
    line-height: 18px;
}

.list_title_company {
    font-family: ""Segoe UI"";
    font-size: 11px;
    font-style: normal;
    line-height: 18px;
    font-weight: normal;
    font-variant: normal;
    text-transform: uppercase;
    color: #666666;
    text-decoration: none;
}

.list_label {
    font-family: ""Segoe UI"";
    font-size: 11px;
    font-style: normal;
    line-height: 25px;
    font-weight: normal;
    font-variant: normal;
    text-transform: none;
    color: #C0C0C0;
    text-decoration: none;
}

.links {
    font-family: ""Segoe UI"";
    font-size: 11px;
    font-style: normal;
    font-weight: normal;
    font-variant: normal;
    text-transform: none;
    color: #0000FF;
    text-decoration: underline;
}

.line {
    border-top-width: 1px;
    border-top-style: solid;
    border-top-color: #b5c4df;
    height: 1px;
    background-color: #b5c4df;
}

.footer_line {
    padding-top: 30px;
    padding-bottom: 0px;
    padding-right: 0px;
    padding-left: 0px;
}

.footer {
    font-family: ""Segoe UI"";
    font-size: 11px;
    font-style: normal;
    line-height: 0px;
    font-weight: normal;
    font-variant: normal;
    text-transform: none;
    color: #C0C0C0;
    text-decoration: none;
    padding-top: 11px;
    padding-bottom: 8px;
}

.header_box {
    padding-top: 11px;
    padding-bottom: 11px;
}

.contacts_box {
    padding-top: 20px;
    padding-bottom: 0px;
    padding-right: 0px;
    padding-left: 80px;
}

.list_value {
    font-family: ""Segoe UI"";
    font-size: 11px;
    font-style: normal;
    line-height: 25px;
    font-weight: normal;
    font-variant: normal;
    text-transform: none;
    color: #000000;
    text-decoration: none;
}

.im_sender {
    font-family: ""Segoe UI"";
    font-size: 11px;
    font-style: normal;
    line-height: 18px;
    font-weight: bold;
    font-variant: normal;
    text-transform: none;
    color: #666666;
    text-decoration: none;
}

.message_timestamp {
    font-family: ""Segoe UI"";
    font-size: 11px;
    font-style: normal;
    line-height: 18px;
    font-weight: bold;
    font-variant: normal;
    text-transform: none;
    color: #666666;
    text-decoration: none;
}

.messageInfo {
    margin-left:8px;
}

.notification {
    font-family: ""Segoe UI"";
    font-size: 11px;
    font-style: normal;
    line-height: 18px;
    font-weight: normal;
    font-variant: normal;
    text-transform: none;
    color: #666666;
    text-decoration: none;
}")
                .Parent
                .WriteTo(xmlWriter);
            // Opened but not closed, so every message block written by WriteMessages lands inside
            // body; with an empty message sequence the body stays empty but the document is still
            // complete.
            xmlWriter.WriteStartElement("body");
        }

        /// <summary>
        /// Writes the XML document closing tags.
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        private static void WriteDocumentEnd(XmlWriter xmlWriter)
        {
            AssertionHelper.NotNull(xmlWriter, "xmlWriter");

            // The first call closes body and the second closes html, matching the two elements
            // WriteDocumentStart left open; head needs no closing here because it was written as a
            // whole element.
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes the messages as HTML.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="messages">The messages.</param>
        /// <param name="participantsInfo">The participants information.</param>
        private void WriteMessages(XmlWriter writer, IEnumerable<IMessage> messages, IDictionary<string, UserInfo> participantsInfo)
        {
            // Validate our parameters
            AssertionHelper.NotNull(writer, "writer");
            AssertionHelper.NotNull(messages, "messages");
            AssertionHelper.NotNull(participantsInfo, "participantsInfo");

            // One template div is built once and reused for every message: only the contents of
            // the sender span, the timestamp span and the inner paragraph change between messages,
            // while the namespace declarations, class attributes and embedded style stay fixed.
            XElement baseXml = new XElement("div");
            baseXml.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema")
                            .AddNamespace("msxsl", "urn:schemas-microsoft-com:xslt")
                            .AddNamespace("history", "http://schemas.microsoft.com/2008/10/sip/convItems")
                            .AddNamespace("rtc", "urn:microsoft-rtc-xslt-functions");

            // Kept as references into the template so the loop can refill them; ReplaceNodes swaps
            // their child nodes but leaves their class attribute in place.
            XContainer senderId = baseXml.AddElement("span").AddAttribute("class", "im_sender");
            XContainer timestamp = baseXml.AddElement("span").AddAttribute("class", "message_timestamp");

            // The chain ends on the p element with class MsoNormal nested in the inner
            // WordSection1 div, so this variable refers to that paragraph, not to the messageInfo
            // div: the Parent steps return to the messageInfo div to add the style element and
            // then the inner div as siblings of meta.
            XContainer messageInfo = baseXml.AddElement("div")
                                            .AddAttribute("class", "messageInfo")
                                            .AddElement("meta")
                                            .AddAttribute("name", "Generator")
                                            .AddAttribute("content", "Microsoft Word 15 (filtered)")
                                            .Parent
                                            .AddElement("style")
                                            .AddComment(@"
/* Font Definitions */
@font-face {
    font-family:""Cambria Math"";

    panose-1:2 4 5 3 5 4 6 3 2 4;
}

@font-face {
    font-family:""Segoe UI"";
    panose-1:2 11 5 2 4 2 4 2 2 3;
}

/* Style Definitions */
p.MsoNormal, li.MsoNormal, div.MsoNormal {
    margin-top:0cm;
    margin-right:0cm;
    margin-bottom:8.0pt;
    margin-left:0cm;
    line-height:107 %;
    font-size:11.0pt;
    font-family:""Calibri"",sans-serif;
}
.MsoChpDefault {
    font-family:""Calibri"",sans-serif;
}

.MsoPapDefault {
    margin-bottom:8.0pt;
    line-height:107 %;
}

/* Page Definitions */
@page WordSection1 {
    size: 612.0pt 792.0pt;
    margin: 72.0pt 72.0pt 72.0pt 72.0pt;
}

div.WordSection1 {
    page: WordSection1;
}")
                                            .Parent
                                            .AddElement("div")
                                            .AddAttribute("class", "WordSection1")
                                            .AddElement("p")
                                            .AddAttribute("class", "MsoNormal");

            // Messages are written in the order the sequence yields them, enumerated once; each
            // pass writes the template's state at that moment, so refilling it for the next
            // message does not change what was already written.
            foreach (var message in messages)
            {
                // A sender with no entry in the dictionary gets null info, which the next two
                // lines turn into fallbacks.
                var userInfo = participantsInfo.ContainsKey(message.SenderId) ? participantsInfo[message.SenderId] : null;
                var messageSenderEmailAddress = string.IsNullOrEmpty(userInfo?.EmailAddress) ? message.SenderId : userInfo.EmailAddress;
                // Empty as well as missing values fall back: with no usable email the sender id
                // stands in, and with no usable display name the email or id is shown. For
                // example, sender id u1 with an entry whose EmailAddress is empty and DisplayName
                // is null is shown as u1. Only the display name reaches the output.
                var messageSenderDisplayName = string.IsNullOrEmpty(userInfo?.DisplayName) ? messageSenderEmailAddress : userInfo.DisplayName;

                IEnumerable<XNode> formattedMessageContent = this.htmlMessageFormatter.Format(message.Content);

                senderId.ReplaceNodes(messageSenderDisplayName);
                // The t pattern gives the short time in the current culture, padded with a space
                // on each side, so 14:05 becomes " 14:05 " under a 24-hour culture or " 2:05 PM "
                // under en-US; the date is not shown.
                timestamp.ReplaceNodes(string.Format(" {0:t} ", message.Timestamp));
                // Replaces the paragraph's children outright, so the previous message's content
                // never carries over into this block.
                messageInfo.ReplaceNodes(formattedMessageContent);

                // Writes the whole div, its namespace declarations included, as a child of the
                // body element that is still open on the writer.
                baseXml.WriteTo(writer);
            }
        }
        #endregion
    }
}
