/*
 * Outgoing message part carrying an emoticon value. Two parts are equal only when both are this
 * type and their emoticons compare equal with ==. The hash is the emoticon's own hash.
 * Equals(object) casts with as, so null or any other type gives false.
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedOutboundChatEmoticonMessagePart : IWrappedOutboundMessagePart, IEquatable<IWrappedOutboundMessagePart>
    {
        #region Constructors

        public WrappedOutboundChatEmoticonMessagePart(WrappedChatEmoticon emoticon)
        {
            this.Emoticon = emoticon;
        }

        #endregion

        #region Properties

        public WrappedChatEmoticon Emoticon { get; }

        #endregion

        #region IEquatable<IWrappedMessagePart> Implementation

        public bool Equals(IWrappedOutboundMessagePart other)
        {
            WrappedOutboundChatEmoticonMessagePart otherPart = other as WrappedOutboundChatEmoticonMessagePart;
            return otherPart != null && otherPart.Emoticon == this.Emoticon;
        }

        public override bool Equals(object obj)
        {
            WrappedOutboundChatEmoticonMessagePart otherPart = obj as WrappedOutboundChatEmoticonMessagePart;
            return this.Equals(otherPart);
        }

        public override int GetHashCode()
        {
            return this.Emoticon.GetHashCode();
        }

        #endregion
    }
}
