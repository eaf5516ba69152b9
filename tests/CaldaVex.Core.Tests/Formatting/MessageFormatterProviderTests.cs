using System;
using System.Linq;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.StreamHandling;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.SkypeForBusiness;
using CaldaVex.Core.SkypeForBusiness.Formatting;
using CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging;
using CaldaVex.Core.SkypeForBusiness.Formatting.Rtf;
using Xunit;

namespace CaldaVex.Core.Tests.Formatting
{
    public sealed class MessageFormatterProviderTests
    {
        private const string Emoji = "\U0001F642";

        // Built as the UCMA connector factory builds it for a platform with RTF hyperlinks.
        private readonly MessageFormatterProvider provider = CreateProvider();

        private static MessageFormatterProvider CreateProvider()
        {
            var hyperlinkNormalizer = new HyperlinkNormalizer();
            var inlineHyperlinkMatchProcessor = new HyperlinkMatchProcessor(hyperlinkNormalizer);
            var formattedHyperlinkMatchProcessor = new FormattedHyperlinkMatchProcessor(hyperlinkNormalizer);
            return new MessageFormatterProvider(
                new MessageTrimmer(),
                new MatcherBasedMessagePartParser<string>(new InlineHyperlinkMatcher(), inlineHyperlinkMatchProcessor),
                new MatcherBasedMessagePartParser<FormattedHyperlinkMatch>(new AnchorLinkMatcher(), formattedHyperlinkMatchProcessor),
                new MatcherBasedMessagePartParser<FormattedHyperlinkMatch>(new BrokenFormattedHyperlinkMatcher(), formattedHyperlinkMatchProcessor),
                new MatcherBasedMessagePartParser<string>(new BrokenHyperlinkMatcher(), inlineHyperlinkMatchProcessor),
                hyperlinkNormalizer,
                new MultipartMessageProcessor(new SubStreamFactory(), new AsyncStreamReader()),
                new ChatIdHelperDouble(),
                new RtfTextMessagePartToPlainTextMessagePartConverter(),
                true);
        }

        private static IMessagePart[] Parts(IMessageContent content) => content.Body.ToArray();

        [Fact]
        public void RtfMessageComesInAsTextAndHyperlinkParts()
        {
            const string rtf = "{\\rtf1\\fbidis\\ansi\\ansicpg1252\\deff0\\nouicompat\\deflang1033{\\fonttbl{\\f0\\fnil\\fcharset0 Segoe UI;}}\r\n" +
                               "{\\colortbl ;\\red0\\green0\\blue255;}\r\n" +
                               "\\viewkind4\\uc1\\pard\\ltrpar\\f0\\fs20 Hello {{\\field{\\*\\fldinst{HYPERLINK \"http://example.com/\"}}{\\fldrslt{\\ul\\cf1 example}}}}" +
                               "\\f0\\fs20  w\\'f6rld \\u8364?\\par\r\n}";

            IMessageContent content = provider.GetInboundRtfMessageFormatter().Format(rtf);

            Assert.Equal(new IMessagePart[]
            {
                new PlainTextMessagePart("Hello "),
                new HyperlinkMessagePart("example", "http://example.com/"),
                new PlainTextMessagePart(" w\u00F6rld \u20AC")
            }, Parts(content));
            Assert.False(content.IsAlert);
        }

        [Fact]
        public void UnicodeCharacterWithHexFallbackComesInOnce()
        {
            IMessageContent content = provider.GetInboundRtfMessageFormatter().Format("{\\rtf1\\ansi\\uc1 Gr\\u252\\'fcn}");

            Assert.Equal(new IMessagePart[] { new PlainTextMessagePart("Gr\u00FCn") }, Parts(content));
        }

        [Fact]
        public void UnicodeCharacterWithASpaceAsFallbackComesIn()
        {
            IMessageContent content = provider.GetInboundRtfMessageFormatter().Format("{\\rtf1\\ansi\\uc1 5\\u8364  }");

            Assert.Equal(new IMessagePart[] { new PlainTextMessagePart("5\u20AC") }, Parts(content));
        }

        [Fact]
        public void RtfMarkedImportantComesInAsAnAlert()
        {
            IMessageContent content = provider.GetInboundRtfMessageFormatter().Format("{\\rtf1\\ansi{\\*\\lyncimimportant}Urgent :)}");

            Assert.True(content.IsAlert);
            Assert.Equal(new IMessagePart[] { new PlainTextMessagePart("Urgent "), new EmojiMessagePart(Emoji, ":)") }, Parts(content));
        }

        [Fact]
        public void TruncatedRtfKeepsTheTextReadBeforeItEnds()
        {
            // The parser reads tokens until the lexer reports the end, so unclosed groups lose nothing.
            IMessageContent content = provider.GetInboundRtfMessageFormatter().Format("{\\rtf1\\ansi{\\fonttbl{\\f0\\fnil\\fcharset0 Segoe UI;}}\\f0 Hi {\\b there");

            Assert.Equal(new IMessagePart[] { new PlainTextMessagePart("Hi there") }, Parts(content));
        }

        [Fact]
        public void HtmlMessageComesInAsLinkEmojiAndTextParts()
        {
            const string html = "<html><body><span style=\"font-family:Segoe UI\">Hi <a href=\"http://example.com/\">site</a> :) " +
                                "<b>bold</b><br>next <a href=\"sip:bob@example.org\">Bob</a></span></body></html>";

            IMessageContent content = provider.GetInboundHtmlMessageFormatter().Format(html);

            Assert.Equal(new IMessagePart[]
            {
                new PlainTextMessagePart("Hi "),
                new HyperlinkMessagePart("site", "http://example.com/"),
                new PlainTextMessagePart(" "),
                new EmojiMessagePart(Emoji, ":)"),
                new PlainTextMessagePart(" bold\nnext "),
                new UserLinkMessagePart("Bob", "sip:bob@example.org")
            }, Parts(content));
        }

        [Fact]
        public void HtmlEscapedMarkupComesInAsText()
        {
            IMessageContent content = provider.GetInboundHtmlMessageFormatter().Format("<html><body><span>if a &lt;b&gt; then x &amp;&amp; y</span></body></html>");

            Assert.Equal(new IMessagePart[] { new PlainTextMessagePart("if a <b> then x && y") }, Parts(content));
        }

        [Fact]
        public void MultipartMessageComesInFromItsRtfPart()
        {
            const string multipart = "--b1\r\nContent-Type: text/plain; charset=UTF-8\r\n\r\nplain text\r\n" +
                                     "--b1\r\nContent-Type: text/rtf; charset=UTF-8\r\n\r\n{\\rtf1\\ansi rich text}\r\n--b1--\r\n";

            Assert.Equal(new IMessagePart[] { new PlainTextMessagePart("rich text") },
                Parts(provider.GetInboundMultipartMessageFormatter().Format(multipart)));
        }

        [Fact]
        public void MultipartMessageWithoutRtfComesInFromItsTextPart()
        {
            const string multipart = "--b1\r\nContent-Type: text/plain; charset=UTF-8\r\n\r\nsee www.example.com\r\n--b1--\r\n";

            Assert.Equal(new IMessagePart[] { new PlainTextMessagePart("see "), new HyperlinkMessagePart("http://www.example.com", "http://www.example.com") },
                Parts(provider.GetInboundMultipartMessageFormatter().Format(multipart)));
        }

        [Fact]
        public void MultipartMessageWithoutABoundaryIsRefusedAsBadInput()
        {
            Assert.Throws<ArgumentException>(() => provider.GetInboundMultipartMessageFormatter().Format("plain text"));
        }

        [Fact]
        public void DuplicatedLinksComeInAsHyperlinksInTheirOrder()
        {
            IMessageContent content = provider.GetInboundTextMessageFormatter().Format(
                "\\\\srv\\share <file:///\\\\srv\\share> and http://example.com <http://example.com>");
            IMessageContent afterPath = provider.GetInboundTextMessageFormatter().Format("see C:\\temp and http://example.com <http://example.com>");

            Assert.Equal(new IMessagePart[]
            {
                new HyperlinkMessagePart("file:///\\\\srv\\share", "file:///\\\\srv\\share"),
                new PlainTextMessagePart(" and "),
                new HyperlinkMessagePart("http://example.com", "http://example.com")
            }, Parts(content));
            // A path that is not a link does not hide the link after it.
            Assert.Equal(new IMessagePart[]
            {
                new PlainTextMessagePart("see C:\\temp and "),
                new HyperlinkMessagePart("http://example.com", "http://example.com")
            }, Parts(afterPath));
        }

        [Fact]
        public void PlainTextAnchorsComeInAsGroupUserAndHyperlinkParts()
        {
            IMessageContent content = provider.GetInboundTextMessageFormatter().Format(
                "Join <a href=\"ma-chan://example.org/abc-123\">Room</a> with <a href=\"sip:bob@example.org\">Bob</a> at <a href=\"http://example.com/x\">here</a>");

            Assert.Equal(new IMessagePart[]
            {
                new PlainTextMessagePart("Join "),
                new GroupLinkMessagePart("Room", "ma-chan://example.org/abc-123"),
                new PlainTextMessagePart(" with "),
                new UserLinkMessagePart("Bob", "sip:bob@example.org"),
                new PlainTextMessagePart(" at "),
                new HyperlinkMessagePart("here", "http://example.com/x")
            }, Parts(content));
        }

        [Fact]
        public void EncodedMarkupInTextGoesOutEncoded()
        {
            IMessageContent content = provider.GetInboundTextMessageFormatter().Format("a &lt;b&gt; &amp; c");

            Assert.Equal("a &lt;b&gt; &amp; c", provider.GetOutboundTextMessageFormatter().Format(content));
        }

        [Fact]
        public void HyperlinkAndEmojiGoOutAsRtfAndHtml()
        {
            var content = new MessageContent(new IMessagePart[]
            {
                new PlainTextMessagePart("Look "),
                new HyperlinkMessagePart("site", "http://example.com/"),
                new PlainTextMessagePart(" "),
                new EmojiMessagePart(Emoji, ":)")
            }, false);

            string rtf = provider.GetOutboundRtfMessageFormatter().Format(content);
            string html = provider.GetOutboundHtmlMessageFormatter().Format(content);

            Assert.StartsWith("{\\rtf1", rtf);
            Assert.Contains("{\\field{\\*\\fldinst{HYPERLINK \"http://example.com/\"}}{\\fldrslt{site", rtf);
            Assert.Contains(" :)", rtf);
            Assert.Contains("<span>Look </span><a href=\"http://example.com/\">site</a><span> </span><span>:)</span>", html);

            // What goes out as RTF comes back in as the same parts (the emoji from its emoticon).
            Assert.Equal(content.Body.ToArray(), Parts(provider.GetInboundRtfMessageFormatter().Format(rtf)));
        }

        private sealed class ChatIdHelperDouble : IChatIdHelper
        {
            public string NormalizeAndValidate(string chatId, ChatType expectedChatType) => chatId.ToLowerInvariant();
            public void AssertValid(string chatId, ChatType expectedChatType) => throw new NotSupportedException();
            public ChatType GetChatType(string chatId) => throw new NotSupportedException();
            public bool IsFromDomain(string chatId, string domain) => throw new NotSupportedException();
            public Uri CreateNormalizedUri(string chatId, ChatType expectedChatType) => throw new NotSupportedException();
            public Uri CreateUri(string chatId) => throw new NotSupportedException();
            public string EnsureIdHasUserProtocol(string userId) => throw new NotSupportedException();
            public string GenerateNormalizedMultipartyId(string conferenceUri) => throw new NotSupportedException();
            public bool IsUrlForGroupLinkMessagePart(string url) => url.StartsWith("ma-chan://", StringComparison.Ordinal);
            public bool IsUrlForUserLinkMessagePart(string url) => url.StartsWith("sip:", StringComparison.Ordinal);
        }
    }
}
