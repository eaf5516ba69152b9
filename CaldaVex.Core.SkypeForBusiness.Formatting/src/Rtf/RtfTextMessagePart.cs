/*
 * Wraps a piece of RTF message text as a part that compares by value, so two parts with the same
 * text count as equal.
 */
namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    using CaldaVex.Core.Common.Runtime;
    using System;

    public sealed class RtfTextMessagePart : IRtfMessagePart, IEquatable<IRtfMessagePart>, IAccumulatableInboundRtfMessagePart
    {
        public RtfTextMessagePart(string text)
        {
            // Null text is refused, but empty text is allowed.
            AssertionHelper.NotNull(text, nameof(text));
            this.Text = text;
        }

        public string Text { get; }

        public override string ToString()
        {
            return "[RTF Text Message Part: Text='" + this.Text + "']";
        }

        public bool Equals(IRtfMessagePart other)
        {
            RtfTextMessagePart otherTextMessagePart = other as RtfTextMessagePart;
            // Equality is ordinal and case-sensitive. Only another RtfTextMessagePart can match,
            // so any other part type or null yields false.
            return otherTextMessagePart != null && string.Equals(otherTextMessagePart.Text, this.Text, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            RtfTextMessagePart otherTextMessagePart = obj as RtfTextMessagePart;
            // An object of another type casts to null, which the typed overload then rejects.
            return this.Equals(otherTextMessagePart);
        }

        public override int GetHashCode()
        {
            // The hash follows Text, so equal parts hash alike.
            return this.Text.GetHashCode();
        }
    }
}
