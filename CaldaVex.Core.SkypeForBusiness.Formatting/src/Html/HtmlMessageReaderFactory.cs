/*
 * Supplies, for each HTML content node, a new HtmlHyperlinkPlainTextMessageReader rooted at that
 * node, since each reader's state is used up by a single read.
 */
using CaldaVex.Core.Common.Runtime;
using System.Xml;
using System.Xml.Linq;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    /// <summary>
    ///     An implementation of <see cref="IHtmlMessageReaderFactory"/>.
    /// </summary>
    public sealed class HtmlMessageReaderFactory : IHtmlMessageReaderFactory
    {
        public IHtmlMessageReader CreateHtmlMessageReader(XNode htmlContents)
        {
            AssertionHelper.NotNull(htmlContents, "htmlContents");

            return new HtmlHyperlinkPlainTextMessageReader(htmlContents);
        }
    }
}
