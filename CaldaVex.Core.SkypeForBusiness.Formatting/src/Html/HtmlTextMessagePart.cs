/*
 * Wraps one non-null run of HTML text; ToString shows it in the form [HTML Text Message Part:
 * Text='...'].
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    public sealed class HtmlTextMessagePart : IHtmlMessagePart
    {
        public HtmlTextMessagePart(string text)
        {
            AssertionHelper.NotNull(text, nameof(text));

            Text = text;
        }

        public string Text { get; }

        public override string ToString()
        {
            return $"[HTML Text Message Part: Text='{Text}']";
        }
    }
}
