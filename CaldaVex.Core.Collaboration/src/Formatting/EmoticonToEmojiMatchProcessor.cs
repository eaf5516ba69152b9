using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Represents an <see cref="IMatchProcessor{T}"/> which can create an emoji
    /// <see cref="IMessagePart"/> from a <see cref="System.String"/> emoticon match.
    /// </summary>
    public class EmoticonToEmojiMatchProcessor : IMatchProcessor<string>
    {
        private readonly IEntityMapper<string, string> emoticonToEmojiMapper;

        /// <summary>
        /// Initializes a new <see cref="EmoticonToEmojiMatchProcessor"/> with the specified
        /// <paramref name="emoticonToEmojiMapper"/>.
        /// </summary>
        /// <param name="emoticonToEmojiMapper">The <see cref="IEntityMapper{T1,T2}"/> to use
        /// to map emoticons to emojis.</param>
        public EmoticonToEmojiMatchProcessor(IEntityMapper<string, string> emoticonToEmojiMapper)
        {
            AssertionHelper.NotNull(emoticonToEmojiMapper, "emoticonToEmojiMapper");

            this.emoticonToEmojiMapper = emoticonToEmojiMapper;
        }

        /// <summary>
        /// Processes the specified match and returns a sequence of <see cref="IMessagePart"/>
        /// instances.
        /// </summary>
        /// <param name="match">The <see cref="System.String"/> match to process.</param>
        /// <returns>
        /// A collection of <see cref="IMessagePart"/>s created for the specified
        /// <paramref name="match"/>.
        /// </returns>
        public IEnumerable<IMessagePart> ProcessMatch(string match)
        {
            // A match the mapper has no entry for is kept as plain text, so text the mapper cannot
            // translate is never dropped from the message.
            if (emoticonToEmojiMapper.CanMap(match))
            {
                string emojiForEmoticon = emoticonToEmojiMapper.Map(match);
                // The emoji part receives both the mapped emoji and the original emoticon text, so
                // the emoticon as typed is carried along with it.
                return new EmojiMessagePart(emojiForEmoticon, match).ToEnumerable();
            }

            return new PlainTextMessagePart(match).ToEnumerable();
        }
    }
}
