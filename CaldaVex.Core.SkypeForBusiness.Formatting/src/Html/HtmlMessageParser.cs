/*
 * Parses an HTML message string in two steps: the loader extracts the message body as a node, then
 * a reader from the factory walks that node and returns the message parts together with the alert
 * flag.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    /// <summary>
    ///     An <see cref="IHtmlMessageParser"/> which uses <see cref="IHtmlDocumentLoader"/> and
    ///     <see cref="IHtmlMessageReaderFactory"/> to provide its implementation.
    /// </summary>
    public sealed class HtmlMessageParser : IHtmlMessageParser
    {
        private readonly IHtmlDocumentLoader htmlDocumentLoader;
        private readonly IHtmlMessageReaderFactory htmlMessageReaderFactory;

        public HtmlMessageParser(IHtmlDocumentLoader htmlDocumentLoader, IHtmlMessageReaderFactory htmlMessageReaderFactory)
        {
            AssertionHelper.NotNull(htmlDocumentLoader, nameof(htmlDocumentLoader));
            AssertionHelper.NotNull(htmlMessageReaderFactory, nameof(htmlMessageReaderFactory));

            this.htmlDocumentLoader = htmlDocumentLoader;
            this.htmlMessageReaderFactory = htmlMessageReaderFactory;
        }

        public HtmlReadResult ParseMessage(string htmlMessage)
        {
            AssertionHelper.NotNull(htmlMessage, nameof(htmlMessage));

            var messageBody = htmlDocumentLoader.LoadBody(htmlMessage);

            // With HtmlMessageReaderFactory this is a new HtmlHyperlinkPlainTextMessageReader,
            // whose stack and accumulators serve only one read, so one is requested for each
            // message.
            var messageReader = this.htmlMessageReaderFactory.CreateHtmlMessageReader(messageBody);

            return messageReader.ReadContents();
        }
    }
}
