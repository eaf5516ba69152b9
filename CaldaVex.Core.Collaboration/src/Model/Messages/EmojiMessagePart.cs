/*
 * A message part holding emoji text together with the text it came from. Both values go through
 * AssertionHelper.NotNullOrEmpty.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Messages
{
    public sealed class EmojiMessagePart : IMessagePart
    {
        /// <summary>
        /// Uses one value for both properties by chaining to the two-argument constructor, which
        /// already validates and assigns them. The body then repeats the text check and assignment.
        /// </summary>
        public EmojiMessagePart(string text)
            : this(text, text)
        {
            AssertionHelper.NotNullOrEmpty(text, "text");
            Text = text;
        }

        public EmojiMessagePart(string text, string originalText)
        {
            AssertionHelper.NotNullOrEmpty(text, "text");
            AssertionHelper.NotNullOrEmpty(originalText, "originalText");
            Text = text;
            OriginalText = originalText;
        }

        public string Text { get; }
        public string OriginalText { get; }

        public bool Equals(IMessagePart other)
        {
            EmojiMessagePart messagePart = other as EmojiMessagePart;
            // Both texts count, ordinally and case-sensitively. The same emoji produced from two
            // different source texts therefore gives unequal parts.
            return messagePart != null && String.Equals(Text, messagePart.Text, StringComparison.Ordinal) && String.Equals(OriginalText, messagePart.OriginalText, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            EmojiMessagePart messagePart = obj as EmojiMessagePart;
            return this.Equals(messagePart);
        }

        public override int GetHashCode()
        {
            // Only Text feeds the hash. This stays consistent with Equals, because equal parts
            // always have equal Text.
            return Text.GetHashCode();
        }

        public override string ToString()
        {
            return $"[EmojiMessagePart: Text='{Text}', OriginalText='{OriginalText}']";
        }
    }
}
