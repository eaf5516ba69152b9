/*
 * Message part that links display text to a chat room URI. Two parts are equal only when both are
 * this type, their display text is ordinally equal and their links are equal. The hash uses only
 * the display text, which stays consistent with Equals.
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedChatRoomLinkMessagePart : WrappedMessagePart
    {
        #region Constructors

        public WrappedChatRoomLinkMessagePart(string displayText, Uri chatRoomLink) : base(displayText)
        {
            this.ChatRoomLink = chatRoomLink;
        }

        #endregion

        #region Properties

        public Uri ChatRoomLink { get; }

        #endregion

        #region IEquatable Implementation

        public override bool Equals(IWrappedMessagePart other)
        {
            WrappedChatRoomLinkMessagePart otherPart = other as WrappedChatRoomLinkMessagePart;
            // The static object.Equals treats two null links as equal instead of throwing.
            return otherPart != null && base.Equals(other) && Equals(otherPart.ChatRoomLink, this.ChatRoomLink);
        }

        public override bool Equals(object obj)
        {
            WrappedChatRoomLinkMessagePart otherPart = obj as WrappedChatRoomLinkMessagePart;
            return this.Equals(otherPart);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion
    }
}
