/*
 * Declares an outbound chat message built by appending RTF, room links, emoticons, hyperlinks and
 * plain text. A factory creates one from an alert flag and a story subject. WrappedChatEmoticon
 * lists eleven emoticons.
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public interface IWrappedFormattedOutboundChatMessage
    {
        bool IsAlert { get; }
        string MessageContent { get; }
        string StoryTitle { get; }
        string RtfContent { get; }

        /// <summary>
        /// The Append methods return void, so they cannot be chained; each part is added by a
        /// separate call.
        /// </summary>
        void AppendRtfContent(string rtfContent);
        void AppendChatRoomLink(IWrappedChatRoomSummary chatRoomSummary);
        void AppendEmoticon(WrappedChatEmoticon emoticon);
        void AppendHyperLink(string displayText, Uri hyperLink);
        void AppendPlainText(string plainText);
    }

    public interface IWrappedFormattedOutboundChatMessageFactory
    {
        IWrappedFormattedOutboundChatMessage CreateFormattedOutboundChatMessage(bool isAlert, string storySubject);
    }

    public enum WrappedChatEmoticon
    {
        Smile,
        Frown,
        Cool,
        Laughing,
        Shocked,
        Confused,
        Crying,
        Tongue,
        Wink,
        Angry,
        Kissing
    }
}
