/*
 * Message part pairing display text with a hyperlink URI. Equality needs the same type, ordinally
 * equal text and equal links. Unlike its sibling parts, its hash combines the link and the text
 * through HashCodeBuilder. Equal parts still hash alike because Equals compares both of those
 * inputs.
 */
using System;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedHyperLinkMessagePart : WrappedMessagePart
    {
        #region Constructors

        public WrappedHyperLinkMessagePart(string displayText, Uri hyperLink) : base(displayText)
        {
            this.HyperLink = hyperLink;
        }

        #endregion

        #region Properties

        public Uri HyperLink { get; }

        #endregion

        #region IEquatable<IWrappedMessagePart> Implementation

        public override bool Equals(IWrappedMessagePart other)
        {
            WrappedHyperLinkMessagePart otherPart = other as WrappedHyperLinkMessagePart;
            return otherPart != null && base.Equals(other) && Equals(otherPart.HyperLink, this.HyperLink);
        }

        public override bool Equals(object obj)
        {
            WrappedHyperLinkMessagePart otherPart = obj as WrappedHyperLinkMessagePart;
            return this.Equals(otherPart);
        }

        public override int GetHashCode()
        {
            return new HashCodeBuilder()
                       .AddItems(this.HyperLink, this.DisplayText)
                       .Result;
        }

        #endregion
    }
}
