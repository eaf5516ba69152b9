/*
 * Converts staging setting strings to and from lists and dictionaries. Lists are comma separated,
 * and dictionaries are semicolon-separated pairs whose key and value are split by a comma.
 * SerializeDictionary output parses back through ParseAsDictionary only if no key or value
 * contains ',' or ';'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V30
{
    internal static class StagingConfigurationValueParserSerializer
    {
        public static IEnumerable<string> ParseAsCollection(string value)
        {
            // Empty entries are dropped and items are not trimmed, e.g. "a,,b, c," gives "a", "b"
            // and " c".
            return value.Split(ListSeparator, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            var dictionary = new Dictionary<string, string>();

            var pairs = value.Split(DictionaryPairSeparator, StringSplitOptions.RemoveEmptyEntries);
            var pairsWithKeyValueFragments = pairs.Select(pair => pair.Split(DictionaryKeyValueSeparator));

            foreach (var fragment in pairsWithKeyValueFragments)
            {
                // Each pair must split into exactly two parts. "k1,v1;k2,v2;" gives two entries,
                // while "k" or "k,v,x" throws. "k," gives key "k" with an empty value, and a
                // repeated key keeps its last value.
                if (fragment.Length != 2)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse configuration value '" + value + "' to a dictionary.", null, ReadConfigurationFailureReason.BadFormat);
                }

                dictionary[fragment[0]] = fragment[1];
            }

            return dictionary;
        }

        public static string SerializeDictionary(IDictionary<string, string> dictionary)
        {
            StringBuilder builder = new StringBuilder();
            foreach (var pair in dictionary)
            {
                // Every pair, including the last, is followed by ';', e.g. {a:1, b:2} becomes
                // "a,1;b,2;". The trailing empty entry is dropped when the string is parsed back.
                builder.Append(pair.Key).Append(DictionaryKeyValueSeparator).Append(pair.Value).Append(DictionaryPairSeparator);
            }

            return builder.ToString();
        }

        public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
        {
            // Joins the items' string forms with ',', e.g. [1, 2, 3] gives "1,2,3". Single()
            // requires ListSeparator to hold exactly one character.
            return string.Join<T>(ListSeparator.Single().ToString(), enumerable);
        }

        private static readonly char[] ListSeparator = { ',' };
        private static readonly char[] DictionaryPairSeparator = { ';' };
        private static readonly char[] DictionaryKeyValueSeparator = { ',' };
    }
}
