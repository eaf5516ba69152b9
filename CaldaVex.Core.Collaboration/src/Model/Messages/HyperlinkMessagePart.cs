/*
 * Represents a link inside a message as its shown text plus its target, treating targets that
 * differ only by trailing slashes as the same.
 */
using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Model.Messages
{
    public sealed class HyperlinkMessagePart : IMessagePart, IEquatable<IMessagePart>
    {
        public HyperlinkMessagePart(string text, string url)
        {
            AssertionHelper.NotNull(text, "text");
            AssertionHelper.NotNull(url, "url");

            Url = url;
            Text = text;
        }

        public string Url { get; }

        public string Text { get; }

        public bool Equals(IMessagePart other)
        {
            if (!(other is HyperlinkMessagePart hyperlinkMessagePart))
            {
                return false;
            }

            // Remove extraneous trailing slash characters
            string thisUrl = Url.TrimEnd('/');
            
            return string.Equals(hyperlinkMessagePart.Url.TrimEnd('/'), thisUrl,
                       StringComparison.Ordinal) &&
                   string.Equals(hyperlinkMessagePart.Text, Text, StringComparison.Ordinal);
        }

        public override bool Equals(object obj) => Equals(obj as IMessagePart);

        /// <summary>
        /// The hash uses the trimmed target as well, so parts that compare equal also hash alike.
        /// </summary>
        public override int GetHashCode() => new HashCodeBuilder().AddItems(Url.TrimEnd('/'), Text).Result;

        public override string ToString() => $"[Hyperlink: Text='{Text}', Url='{Url}']";
    }
}
