using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    /// <summary>
    /// Represents an RTF hyperlink message part.
    /// </summary>
    public sealed class RtfHyperlinkMessagePart : IRtfMessagePart, IEquatable<IRtfMessagePart>,
        IAccumulatableInboundRtfMessagePart
    {
        /// <summary>
        /// Initializes a new <see cref="RtfHyperlinkMessagePart"/> instance with the specified parameters.
        /// </summary>
        /// <param name="text">
        /// The text displayed by the hyperlink.
        /// </param>
        /// <param name="url">
        /// The URL the hyperlink resolves to.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="text"/> or <paramref name="url"/> are null references.
        /// </exception>
        public RtfHyperlinkMessagePart(string text, string url)
        {
            // Validate parameters
            AssertionHelper.NotNull(text, "text");
            AssertionHelper.NotNull(url, "url");

            Text = text;
            Url = url;
        }

        /// <summary>
        /// Gets the text displayed by the hyperlink.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Gets the URL the hyperlink resolves to.
        /// </summary>
        public string Url { get; }

        /// <summary>
        /// Gets a human-readable string representation of this object.
        /// </summary>
        /// <returns>
        /// The human-readable string representation of this object.
        /// </returns>
        public override string ToString()
        {
            return "[RTF Hyperlink Message Part: Text='" + Text + "', Url='" + Url + "']";
        }

        /// <summary>
        /// Determines if this instance has the same value as another.
        /// </summary>
        /// <param name="other">
        /// The other instance to compare to this instance.
        /// </param>
        /// <returns>
        /// <c>True</c> if the two instances represent the same value, otherwise <c>false</c>.
        /// </returns>
        public bool Equals(IRtfMessagePart other)
        {
            // Only another hyperlink part can be equal; a null or other part type returns false.
            if (!(other is RtfHyperlinkMessagePart casted))
            {
                return false;
            }

            string trimmedUrl = Url.TrimEnd('/');

            return string.Equals(casted.Url.TrimEnd('/'), trimmedUrl, StringComparison.Ordinal) &&
                string.Equals(casted.Text, Text, StringComparison.Ordinal);
        }

        /// <summary>
        /// Determines if this instance has the same value as another object.
        /// </summary>
        /// <param name="obj">
        /// The object to compare to this instance.
        /// </param>
        /// <returns>
        /// <c>True</c> if this instance has the same value as <paramref name="obj"/> assuming
        /// the object is a non-null reference to an <see cref="RtfHyperlinkMessagePart"/> instance,
        /// otherwise <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // A non-hyperlink object becomes null through 'as' and so compares unequal.
            return Equals(obj as RtfHyperlinkMessagePart);
        }

        /// <summary>
        /// Gets the hash code of this instance.
        /// </summary>
        /// <returns>
        /// The hash code of this instance.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash uses the same trimmed URL as Equals, so values that are equal hash the
            // same.
            return
                new HashCodeBuilder()
                .AddItems(Url.TrimEnd('/'), Text)
                .Result;
        }
    }
}
