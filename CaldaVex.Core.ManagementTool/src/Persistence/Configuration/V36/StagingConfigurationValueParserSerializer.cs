/*
 * Converts staging setting strings to and from collections. Lists are comma-separated;
 * dictionaries are written as "key,value;" pairs. For example, "a,b;c,d;" parses to {a=b, c=d}.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;

using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V36 {
    /// <summary>
    /// The StagingConfigurationValueParserSerializer class offers the ability to parse value encoded strings found in the configuration staging file into a variety of structures.
    /// </summary>
    internal static class StagingConfigurationValueParserSerializer {
        public static IEnumerable<string> ParseAsCollection(string value) {
            // RemoveEmptyEntries drops blanks, so "x,,y" gives [x, y] and an empty string gives an
            // empty list.
            return value.Split(StagingConfigurationValueParserSerializer.ListSeparator, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        public static IDictionary<string, string> ParseAsDictionary(string value) {
            IDictionary<string, string> dictionary = new Dictionary<string, string>();
            var pairs = value.Split(StagingConfigurationValueParserSerializer.DictionaryPairSeparator, StringSplitOptions.RemoveEmptyEntries);
            foreach(string[] parts in pairs.Select(pair => pair.Split(StagingConfigurationValueParserSerializer.DictionaryKeyValueSeparator))) {
                // A pair with no comma, or with extra commas as in "a,b,c", splits into a number
                // of parts other than two and is rejected. A pair like "a," yields an empty value
                // and is accepted.
                if(parts.Length != 2) {
                    throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse configuration value '" + value + "' to a dictionary.", null, ReadConfigurationFailureReason.BadFormat);
                }
                // The indexer is used rather than Add, so when a key repeats, the last pair wins.
                dictionary[parts[0]] = parts[1];
            }
            return dictionary;
        }

        public static string SerializeDictionary(IDictionary<string, string> dictionary) {
            StringBuilder stringBuilder = new StringBuilder();
            foreach(KeyValuePair<string, string> pair in dictionary) {
                // Every pair is followed by ';', so the output has a trailing separator, which
                // ParseAsDictionary skips as an empty entry. Keys and values are written as-is, so
                // a round trip relies on them containing neither separator.
                stringBuilder.Append(pair.Key).Append(StagingConfigurationValueParserSerializer.DictionaryKeyValueSeparator).Append(pair.Value).Append(StagingConfigurationValueParserSerializer.DictionaryPairSeparator);
            }
            return stringBuilder.ToString();
        }

        public static string SerializeEnumerable<T>(IEnumerable<T> enumerable) {
            // Single() extracts the one list separator character. Elements are joined using their
            // ToString form, and an empty sequence yields an empty string.
            return string.Join(StagingConfigurationValueParserSerializer.ListSeparator.Single().ToString(), enumerable);
        }
        
        #region Fields

        private static readonly char[] DictionaryPairSeparator = { ';' };
        private static readonly char[] DictionaryKeyValueSeparator = { ',' };
        private static readonly char[] ListSeparator = { ',' };

        #endregion
    }
}
