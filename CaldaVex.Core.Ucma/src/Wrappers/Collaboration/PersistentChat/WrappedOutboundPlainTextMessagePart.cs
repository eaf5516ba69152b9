/*
 * Outgoing plain text part. Equality is an ordinal, case-sensitive comparison of Text with another
 * part of this same type, and the hash comes from Text. So "Hi" and "hi" are different parts.
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedOutboundPlainTextMessagePart : IWrappedOutboundMessagePart, IEquatable<IWrappedOutboundMessagePart>
    {
        #region Constructors

        public WrappedOutboundPlainTextMessagePart(string text)
        {
            this.Text = text;
        }

        #endregion

        #region Properties

        public string Text { get; }

        #endregion

        #region IEquatable<IWrappedMessagePart> Implementation

        public bool Equals(IWrappedOutboundMessagePart other)
        {
            WrappedOutboundPlainTextMessagePart otherPart = other as WrappedOutboundPlainTextMessagePart;
            return otherPart != null && string.Equals(this.Text, otherPart.Text, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            WrappedOutboundPlainTextMessagePart otherPart = obj as WrappedOutboundPlainTextMessagePart;
            return this.Equals(otherPart);
        }

        public override int GetHashCode()
        {
            // Text must be non-null here, because its hash is read directly.
            return this.Text.GetHashCode();
        }

        #endregion
    }
}
