using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Holds the table of text emoticons (as Skype for Business writes them) and the emoji each
    /// stands for, in both directions. Emoticons compare ignoring case, so ":p" maps like ":P";
    /// an emoji maps back to the first emoticon listed for it, which is the canonical form.
    /// </summary>
    public static class EmojiEmoticonMappingProvider
    {
        /// <summary>
        /// Emoticon and emoji pairs; the first emoticon of an emoji is the one written back.
        /// </summary>
        private static readonly string[,] EmoticonEmojiPairs =
        {
            { ":)", "\U0001F642" },
            { ":-)", "\U0001F642" },
            { ":(", "\U0001F641" },
            { ":-(", "\U0001F641" },
            { ":D", "\U0001F603" },
            { ":-D", "\U0001F603" },
            { ":O", "\U0001F62E" },
            { ":-O", "\U0001F62E" },
            { ":P", "\U0001F61B" },
            { ":-P", "\U0001F61B" },
            { ";)", "\U0001F609" },
            { ":@", "\U0001F620" },
            { ">:O", "\U0001F621" },
            { ":S", "\U0001F615" },
            { ":$", "\U0001F633" },
            { ":'(", "\U0001F622" },
            { ":|", "\U0001F610" },
            { ":-#", "\U0001F910" },
            { ":X", "\U0001F910" },
            { ":-*", "\U0001F618" },
            { "(kiss)", "\U0001F48B" },
            { ":-?", "\U0001F914" },
            { "*-)", "\U0001F914" },
            { "B-)", "\U0001F60E" },
            { "8-)", "\U0001F60E" },
            { "8-|", "\U0001F913" },
            { "8o|", "\U0001F62C" },
            { "+o(", "\U0001F922" },
            { "<:o)", "\U0001F973" },
            { "|-)", "\U0001F634" },
            { "^o)", "\U0001F644" },
            { ":^)", "\U0001F914" },
            { "<3", "\u2764\uFE0F" },
            { "(heart)", "\u2764\uFE0F" },
            { "(y)", "\U0001F44D" },
            { "(n)", "\U0001F44E" },
            { "(coffee)", "\u2615" },
            { "(beer)", "\U0001F37A" },
            { "(cake)", "\U0001F370" },
            { "(gift)", "\U0001F381" },
            { "(sun)", "\u2600\uFE0F" },
            { "(rain)", "\U0001F327\uFE0F" },
            { "(star)", "\u2B50" },
            { "(flower)", "\U0001F339" },
            { "(clock)", "\u23F0" },
            { "(mail)", "\u2709\uFE0F" },
            { "(phone)", "\U0001F4DE" },
            { "(music)", "\U0001F3B5" },
            { "(pizza)", "\U0001F355" },
            { "(car)", "\U0001F697" },
            { "(plane)", "\u2708\uFE0F" },
            { "(angel)", "\U0001F607" },
            { "(devil)", "\U0001F608" },
            { "(bomb)", "\U0001F4A3" },
            { "(cry)", "\U0001F62D" },
            { "(wave)", "\U0001F44B" },
            { "(clap)", "\U0001F44F" },
            { "(idea)", "\U0001F4A1" },
            { "(dog)", "\U0001F436" },
            { "(cat)", "\U0001F431" }
        };

        static EmojiEmoticonMappingProvider()
        {
            var emoticonToEmoji = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var emojiToEmoticon = new Dictionary<string, string>(StringComparer.Ordinal);

            for (int i = 0; i < EmoticonEmojiPairs.GetLength(0); i++)
            {
                string emoticon = EmoticonEmojiPairs[i, 0];
                string emoji = EmoticonEmojiPairs[i, 1];

                emoticonToEmoji[emoticon] = emoji;

                // The first emoticon listed for an emoji wins. An emoji written with the emoji
                // presentation selector (U+FE0F) also maps without it, as clients send both.
                if (!emojiToEmoticon.ContainsKey(emoji))
                {
                    emojiToEmoticon.Add(emoji, emoticon);
                }
                string bareEmoji = emoji.TrimEnd('\uFE0F');
                if (!emojiToEmoticon.ContainsKey(bareEmoji))
                {
                    emojiToEmoticon.Add(bareEmoji, emoticon);
                }
            }

            EmoticonToEmojiMapping = new ReadOnlyDictionary<string, string>(emoticonToEmoji);
            EmojiToEmoticonMapping = new ReadOnlyDictionary<string, string>(emojiToEmoticon);
        }

        /// <summary>
        /// Maps an emoticon, ignoring case, to its emoji.
        /// </summary>
        public static IReadOnlyDictionary<string, string> EmoticonToEmojiMapping { get; }

        /// <summary>
        /// Maps an emoji to its canonical emoticon.
        /// </summary>
        public static IReadOnlyDictionary<string, string> EmojiToEmoticonMapping { get; }
    }
}
