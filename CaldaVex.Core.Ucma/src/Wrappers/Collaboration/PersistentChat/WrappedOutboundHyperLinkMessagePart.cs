/*
 * Outgoing hyperlink part with display text and a URI. Only the URI takes part in equality and
 * hashing. Two links with different display text but the same URI are equal and hash alike.
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedOutboundHyperLinkMessagePart : IWrappedOutboundMessagePart, IEquatable<IWrappedOutboundMessagePart>
    {
        #region Constructors

        public WrappedOutboundHyperLinkMessagePart(string displayText, Uri uri)
        {
            this.DisplayText = displayText;
            this.Uri = uri;
        }

        #endregion

        #region Properties

        public string DisplayText { get; }

        public Uri Uri { get; }

        #endregion

        #region IEquatable<IWrappedMessagePart> Implementation

        public bool Equals(IWrappedOutboundMessagePart other)
        {
            WrappedOutboundHyperLinkMessagePart otherPart = other as WrappedOutboundHyperLinkMessagePart;
            // This instance's Uri must be non-null, because Equals is called on it directly.
            return otherPart != null && this.Uri.Equals(otherPart.Uri);
        }

        public override bool Equals(object obj)
        {
            WrappedOutboundHyperLinkMessagePart otherPart = obj as WrappedOutboundHyperLinkMessagePart;
            return this.Equals(otherPart);
        }

        public override int GetHashCode()
        {
            return this.Uri.GetHashCode();
        }

        #endregion
    }
}
