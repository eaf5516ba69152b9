/*
 * Outgoing part linking to a chat room through its summary. Identity is the room's URI alone:
 * equality compares the ChatRoomUri of both summaries, and the hash is that URI's hash. Summaries
 * for the same room that differ in other details count as equal.
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedOutboundChatRoomLinkMessagePart : IWrappedOutboundMessagePart, IEquatable<IWrappedOutboundMessagePart>
    {
        #region Constructors

        public WrappedOutboundChatRoomLinkMessagePart(IWrappedChatRoomSummary chatRoomSummary)
        {
            this.ChatRoomSummary = chatRoomSummary;
        }

        #endregion

        #region Properties

        public IWrappedChatRoomSummary ChatRoomSummary { get; }

        #endregion

        #region IEquatable<IWrappedMessagePart> Implementation

        public bool Equals(IWrappedOutboundMessagePart other)
        {
            WrappedOutboundChatRoomLinkMessagePart otherPart = other as WrappedOutboundChatRoomLinkMessagePart;
            // This instance must have a non-null summary with a non-null URI, because they are
            // dereferenced directly.
            return otherPart != null && this.ChatRoomSummary.ChatRoomUri.Equals(otherPart.ChatRoomSummary.ChatRoomUri);
        }

        public override bool Equals(object obj)
        {
            WrappedOutboundChatRoomLinkMessagePart otherPart = obj as WrappedOutboundChatRoomLinkMessagePart;
            return this.Equals(otherPart);
        }

        public override int GetHashCode()
        {
            return this.ChatRoomSummary.ChatRoomUri.GetHashCode();
        }

        #endregion
    }
}
