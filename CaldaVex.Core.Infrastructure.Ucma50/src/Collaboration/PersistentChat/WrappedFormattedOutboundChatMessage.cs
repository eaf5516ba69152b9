using System;
using System.ComponentModel;
using Microsoft.Rtc.Collaboration.PersistentChat;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Utilities;
using ChatEmoticon = Microsoft.Rtc.Collaboration.PersistentChat.ChatEmoticon;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat
{
    /// <summary>
    /// This class wraps the formatted outbound chat message
    /// for communications with the platform.  The aim of the
    /// wrapper is to create rich content and to support mocking 
    /// in unit testing scenarios.
    /// </summary>
    public sealed class WrappedFormattedOutboundChatMessage : IWrappedFormattedOutboundChatMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedFormattedOutboundChatMessage"/> class.
        /// </summary>
        public WrappedFormattedOutboundChatMessage()
            : this(false, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedFormattedOutboundChatMessage"/> class.
        /// </summary>
        /// <param name="isAlert">
        /// A value indicating whether the message is an alert
        /// </param>
        public WrappedFormattedOutboundChatMessage(bool isAlert)
            : this(isAlert, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedFormattedOutboundChatMessage"/> class.
        /// </summary>
        /// <param name="isAlert">
        /// A value indicating whether the message is an alert
        /// </param>
        /// <param name="storyTitle">
        /// The title of the story to be included in the original chat rooms publication.
        /// </param>
        public WrappedFormattedOutboundChatMessage(bool isAlert, string storyTitle)
        {
            // All content is held by the UCMA message; this wrapper only forwards to it, except
            // for the RTF content kept alongside.
            FormattedOutboundChatMessage = new FormattedOutboundChatMessage(isAlert, storyTitle);
        }

        /// <summary>
        /// Gets a value indicating whether the message is an alert.
        /// </summary>
        public bool IsAlert
        {
           get { return FormattedOutboundChatMessage.IsAlert; }
        }

        /// <summary>
        /// Gets the message content, without any soft formatting applied.
        /// </summary>
        public string MessageContent
        {
            // This is the raw message content without any soft formatting applied
            get { return FormattedOutboundChatMessage.MessageContent; }
        }

        /// <summary>
        /// Gets the title of the story included in the original chat rooms publication.
        /// </summary>
        public string StoryTitle
        {
            get { return FormattedOutboundChatMessage.StoryTitle; }
        }

        /// <summary>
        /// Gets or sets the rich content of the chat message.
        /// </summary>
        public string RtfContent { get; private set; }

        /// <summary>
        /// Exposed internally so the session wrapper can pass the underlying UCMA message to the
        /// platform.
        /// </summary>
        internal FormattedOutboundChatMessage FormattedOutboundChatMessage { get; }

        /// <summary>
        /// This method sets the RTF content property.
        /// </summary>
        /// <param name="rtfContent">
        /// The rich content chat string.
        /// </param>
        public void AppendRtfContent(string rtfContent)
        {
            // Despite the name, this replaces any earlier RTF content rather than appending to it,
            // so only the last value passed is sent.
            RtfContent = rtfContent;
        }

        /// <summary>
        /// Appends a chat room link to the message (this is appended soft formatted)
        /// </summary>
        /// <param name="chatRoomSummary">
        /// Chat room summary of the chat room to add a line to.
        /// </param>
        public void AppendChatRoomLink(IWrappedChatRoomSummary chatRoomSummary)
        {
            // Only the concrete WrappedChatRoomSummary carries the UCMA summary needed here, so
            // mocks or other implementations of the interface are rejected.
            AssertionHelper.OfType(chatRoomSummary, typeof (WrappedChatRoomSummary), "chatRoomSummary");
            FormattedOutboundChatMessage.AppendChatRoomLink(((WrappedChatRoomSummary) chatRoomSummary).ChatRoomSummary);
        }

        /// <summary>
        /// Appends emoticon to the message array (appended as a standin, no soft formatting to be applied to the content string)
        /// </summary>
        /// <param name="emoticon">
        /// The emoticon to be appended to the message content.
        /// </param>
        public void AppendEmoticon(WrappedChatEmoticon emoticon)
        {
            // The wrapper enum is mapped case by case because the two enums are separate types; an
            // unmapped value throws rather than sending a wrong emoticon.
            FormattedOutboundChatMessage.AppendEmoticon(ConvertCollaborationBaseChatEmoticonToUcmaChatEmoticon(emoticon));
        }

        /// <summary>
        /// Appends hyperlink to the message array that wraps displayText with a hyperlink (this is appended soft formatted)
        /// </summary>
        /// <param name="displayText">
        /// The display string to be embedded in the message content.
        /// </param>
        /// <param name="hyperLink">
        /// The link to be embedded into the message content.
        /// </param>
        public void AppendHyperLink(string displayText, Uri hyperLink)
        {
            FormattedOutboundChatMessage.AppendHyperLink(displayText, hyperLink);
        }

        /// <summary>
        /// Appends plain text to to the message array content (this is appended soft formatted).
        /// </summary>
        /// <param name="plainText">
        /// the plain text to be embedded into the message content.
        /// </param>
        public void AppendPlainText(string plainText)
        {
            FormattedOutboundChatMessage.AppendPlainText(plainText);
        }

        /// <summary>
        /// Converts a wrapped chat message into a raw UCMA one.
        /// </summary>
        /// <param name="chatEmoticon">
        /// The wrapped emoticon kind.
        /// </param>
        /// <returns>
        /// A raw UCMA chat emoticon.
        /// </returns>
        /// <exception cref="InvalidEnumArgumentException">
        /// </exception>
        private static ChatEmoticon ConvertCollaborationBaseChatEmoticonToUcmaChatEmoticon(WrappedChatEmoticon chatEmoticon)
        {
            // Every wrapper value must have a case here; adding a member to WrappedChatEmoticon
            // without adding it below makes AppendEmoticon throw.
            switch (chatEmoticon)
            {
                case WrappedChatEmoticon.Smile:
                    return ChatEmoticon.Smile;
                case WrappedChatEmoticon.Frown:
                    return ChatEmoticon.Frown;
                case WrappedChatEmoticon.Cool:
                    return ChatEmoticon.Cool;
                case WrappedChatEmoticon.Laughing:
                    return ChatEmoticon.Laughing;
                case WrappedChatEmoticon.Shocked:
                    return ChatEmoticon.Shocked;
                case WrappedChatEmoticon.Confused:
                    return ChatEmoticon.Confused;
                case WrappedChatEmoticon.Crying:
                    return ChatEmoticon.Crying;
                case WrappedChatEmoticon.Tongue:
                    return ChatEmoticon.Tongue;
                case WrappedChatEmoticon.Wink:
                    return ChatEmoticon.Wink;
                case WrappedChatEmoticon.Angry:
                    return ChatEmoticon.Angry;
                case WrappedChatEmoticon.Kissing:
                    return ChatEmoticon.Kissing;
                default:
                    throw new InvalidEnumArgumentException("Invalid enum argument");
            }
        }
    }
}
