/*
 * Converts staging config string values to and from lists and dictionaries. Lists are
 * comma-separated, and dictionaries are semicolon-separated pairs with a comma between key and
 * value.
 */
using CaldaVex.Core.Common.Data;
using System.Linq;
using System.Collections.Generic;
using System.Text;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V29
{
    internal static class StagingConfigurationValueParserSerializer
    {
        static readonly char[] DictionaryPairSeparator = { ';' };
        static readonly char[] DictionaryKeyValueSeparator = { ',' };
        static readonly char[] ListSeparator = { ',' };

        /// <summary>
        /// Empty entries are dropped and nothing is trimmed, so 'a,,b' gives [a, b] and 'a, b'
        /// gives [a, ' b'].
        /// </summary>
        public static IEnumerable<string> ParseAsCollection(string value)
        {
            return value.Split(ListSeparator, System.StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            var dictionary = new Dictionary<string, string>();

            //String is split in to individual pairs first
            var pairs = value.Split(DictionaryPairSeparator, System.StringSplitOptions.RemoveEmptyEntries);

            //.Each pair is split in to key and value and added to the dictionary
            foreach (var keyValuePair in pairs.Select(pair => pair.Split(DictionaryKeyValueSeparator)))
            {
                if (keyValuePair.Length != 2)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Failed to parse configuration value '" + value + "' to a dictionary.",
                        null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                dictionary[keyValuePair[0]] = keyValuePair[1];
            }

            return dictionary;
        }

        public static string SerializeDictionary(IDictionary<string, string> dictionary)
        {
            var builder = new StringBuilder();

            foreach (var keyValuePair in dictionary)
            {
                // Append with a char array adds its single character, so every pair gets a
                // trailing ';', which ParseAsDictionary ignores. A key or value containing ',' or
                // ';' will not parse back the same.
                builder.Append(keyValuePair.Key).Append(DictionaryKeyValueSeparator).Append(keyValuePair.Value).Append(DictionaryPairSeparator);
            }

            return builder.ToString();
        }

        public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
        {
            // Elements are joined with ',' using their ToString, and empty elements vanish when
            // read back with ParseAsCollection.
            return string.Join(ListSeparator.Single().ToString(), enumerable);
        }
    }
}
