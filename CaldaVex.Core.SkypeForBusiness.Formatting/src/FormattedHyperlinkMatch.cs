/*
 * Immutable pair of link text and URL produced by the hyperlink matchers; the constructor asserts
 * that both are non-null, so readers of Text and Url need not null-check them.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting
{
    public sealed class FormattedHyperlinkMatch
    {
        public FormattedHyperlinkMatch(string text, string url)
        {
            AssertionHelper.NotNull(text, nameof(text));
            AssertionHelper.NotNull(url, nameof(url));

            this.Text = text;
            this.Url = url;
        }

        public string Text { get; }

        public string Url { get; }
    }
}
