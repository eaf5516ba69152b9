using System.Linq;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Utilities;
using Xunit;

namespace CaldaVex.Core.Tests.Collaboration
{
    public sealed class MessageFormattingTests
    {
        private static ParsingMessageContentTransformer CreateTransformer()
        {
            // Hashtags, then inline hyperlinks, then emoticons, each parser seeing only the text
            // the earlier ones left.
            var emoticonToEmojiMapper = new EmoticonToEmojiMapper();
            return new ParsingMessageContentTransformer(new CompositeMessagePartParser(new IMessagePartParser[]
            {
                new MatcherBasedMessagePartParser<string>(new HashtagMatcher(), new HashtagMatchProcessor()),
                new MatcherBasedMessagePartParser<string>(new InlineHyperlinkMatcher(), new HyperlinkMatchProcessor(new HyperlinkNormalizer())),
                new MatcherBasedMessagePartParser<string>(new EmojiCompatibleEmoticonMatcher(emoticonToEmojiMapper), new EmoticonToEmojiMatchProcessor(emoticonToEmojiMapper))
            }));
        }

        [Fact]
        public void PlainTextIsSplitIntoHashtagLinkAndEmojiParts()
        {
            var content = new MessageContent(new[] { new PlainTextMessagePart("See #news at www.example.com, ok :)") }, true);

            IMessageContent transformed = CreateTransformer().Transform(content);

            Assert.Equal(new IMessagePart[]
            {
                new PlainTextMessagePart("See "),
                new HashtagMessagePart("#news"),
                new PlainTextMessagePart(" at "),
                new HyperlinkMessagePart("http://www.example.com", "http://www.example.com"),
                new PlainTextMessagePart(", ok "),
                new EmojiMessagePart("\U0001F642", ":)")
            }, transformed.Body.ToArray());
            Assert.True(transformed.IsAlert);
        }

        [Fact]
        public void ContentWithNothingToParseIsKeptAsItIs()
        {
            var content = new StoryContent("Title", new IMessagePart[] { new PlainTextMessagePart("nothing here"), new HashtagMessagePart("#kept") }, false);

            Assert.Same(content, CreateTransformer().Transform(content));
        }

        [Fact]
        public void TrailingWhitespaceIsTrimmedFromTheLastTextPart()
        {
            var parts = new IMessagePart[] { new HashtagMessagePart("#a"), new PlainTextMessagePart(" done  ") };

            Assert.Equal(new IMessagePart[] { new HashtagMessagePart("#a"), new PlainTextMessagePart(" done") },
                new MessageTrimmer().Trim(parts).ToArray());
            Assert.Equal(new IMessagePart[] { new HashtagMessagePart("#a") },
                new MessageTrimmer().Trim(new IMessagePart[] { new HashtagMessagePart("#a"), new PlainTextMessagePart("  ") }).ToArray());
        }
    }
}
