/*
 * Converts staging setting strings to and from lists and dictionaries. Lists use commas, and
 * dictionaries use semicolons between pairs and commas inside each pair. Keys, values and items
 * are never escaped. A value containing either separator will not survive a round trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V164
{
    internal static class StagingConfigurationValueParserSerializer
    {
        private const char DictionaryPairSeparator = ';';
        private const char DictionaryKeyValueSeparator = ',';

        private const char ListSeparator = ',';

        public static IEnumerable<string> ParseAsCollection(string value)
        {
            // Empty items are dropped, but whitespace is kept. For example, "a,,b" gives [a, b],
            // while "a, b" gives ["a", " b"].
            return value.Split(ListSeparator).Where(pair => pair.Length > 0).ToList();
        }

        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            var dictionary = new Dictionary<string, string>();

            var pairs = value.Split(DictionaryPairSeparator).Where(pair => pair.Length > 0);
            // For example, "x,1;y,2;" gives {x:1, y:2}, and the trailing empty pair is skipped.
            // "x,1,2" splits into three parts and throws BadFormat.
            foreach (var keyValue in pairs.Select(pair => pair.Split(DictionaryKeyValueSeparator)))
            {
                if (keyValue.Length != 2)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Failed to parse configuration value '" + value + "' to a dictionary.", null, ReadConfigurationFailureReason.BadFormat);
                }
                // A key that repeats overwrites the earlier value instead of throwing, so
                // "x,1;x,2" gives {x:2}.
                dictionary[keyValue[0]] = keyValue[1];
            }

            return dictionary;
        }

        public static string SerializeDictionary(IDictionary<string, string> dictionary)
        {
            var builder = new StringBuilder();

            foreach (var pair in dictionary)
            {
                // Every pair gets a trailing semicolon. For example, {x:1} becomes "x,1;", which
                // ParseAsDictionary accepts because empty pairs are skipped.
                builder.Append(pair.Key).Append(DictionaryKeyValueSeparator).
                    Append(pair.Value).Append(DictionaryPairSeparator);
            }

            return builder.ToString();
        }

        public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
        {
            // Items are converted with ToString and joined with no trailing comma. Empty items
            // written here disappear when the string is read back by ParseAsCollection.
            return string.Join(ListSeparator.ToString(), enumerable);
        }
    }
}
