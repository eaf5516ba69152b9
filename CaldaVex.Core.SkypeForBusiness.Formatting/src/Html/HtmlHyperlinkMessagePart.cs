using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    /// <summary>
    ///     A message part containing a section of HTML that is recognized as a hyperlink.
    /// </summary>
    public sealed class HtmlHyperlinkMessagePart : IHtmlMessagePart
    {
        /// <summary>
        /// Both values are required. An empty string is allowed for either one.
        /// </summary>
        public HtmlHyperlinkMessagePart(string displayText, string url)
        {
            AssertionHelper.NotNull(displayText, "displayText");
            AssertionHelper.NotNull(url, "url");

            this.Text = displayText;
            this.Url = url;
        }

        public string Text { get; }

        public string Url { get; }

        public override string ToString()
        {
            return "[HTML Hyperlink Message Part: " +
                    $"Text='{this.Text}', " +
                    $"URL='{this.Url}']";
        }
    }
}
