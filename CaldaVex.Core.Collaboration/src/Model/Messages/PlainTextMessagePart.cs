/*
 * A message part holding non-null plain text. Text is compared with default ordinal string
 * equality, so a case difference makes two parts unequal, and the hash is the text's own hash.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Messages
{
    public sealed class PlainTextMessagePart : IMessagePart
    {
        public PlainTextMessagePart(string text)
        {
            AssertionHelper.NotNull(text, "text");
            Text = text;
        }

        public string Text { get; }

        public bool Equals(IMessagePart other)
        {
            PlainTextMessagePart plainText = other as PlainTextMessagePart;
            // An empty string is valid text, and two empty parts are equal.
            return plainText != null && string.Equals(plainText.Text, Text);
        }

        public override bool Equals(object obj)
        {
            PlainTextMessagePart plainText = obj as PlainTextMessagePart;
            return this.Equals(plainText);
        }

        public override int GetHashCode()
        {
            return Text.GetHashCode();
        }

        public override string ToString()
        {
            return $"[PlainText: Text='{Text}']";
        }
    }
}
