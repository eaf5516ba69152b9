using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V310
{
    /// <summary>
    /// Parser for configuration values that use non-primitive data types.
    /// </summary>
    internal static class StagingConfigurationValueParserSerializer
    {
        /// <summary>
        /// Dictionary values use ';' between pairs and ',' within a pair, while lists also use ','.
        /// For example, "a,1;b,2;" gives {a:1, b:2}.
        /// </summary>
        private const char DictionaryPairSeparator = ';';

        private const char DictionaryKeyValueSeparator = ',';

        private const char ListSeparator = ',';

        /// <summary>
        /// Parses a delimited string into a collection of items.
        /// </summary>
        /// <param name="value">Value to parse.</param>
        /// <returns>Collection of string values.</returns>
        public static IEnumerable<string> ParseAsCollection(string value)
        {
            // Empty entries are dropped, so "x,,y," gives ["x","y"] and an empty string gives an
            // empty list. A null value throws.
            return value.Split(ListSeparator).Where(pair => pair.Length > 0).ToList();
        }

        /// <summary>
        /// Parses a delimited string with a key-value component into a dictionary.
        /// </summary>
        /// <param name="value">Value to parse.</param>
        /// <returns>Dictionary with key/value pairs.</returns>
        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            var dictionary = new Dictionary<string, string>();

            // Empty pairs are dropped, so the trailing ';' that SerializeDictionary writes parses
            // cleanly.
            var pairs = value.Split(DictionaryPairSeparator).Where(pair => pair.Length > 0);
            var keyValueSets = pairs.Select(pair => pair.Split(DictionaryKeyValueSeparator));

            foreach (var set in keyValueSets)
            {
                // A key or value that contains ',' splits into more than two parts and is
                // rejected, as is a pair with no ','.
                if (2 != set.Length)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Failed to parse configuration value '{0}' to a dictionary.".FormatWith(value),
                        null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                // The indexer is used rather than Add, so a repeated key keeps its last value
                // instead of throwing.
                dictionary[set[0]] = set[1];
            }

            return dictionary;
        }

        /// <summary>
        /// Serialises a Dictionary to a delimited string
        /// </summary>
        /// <param name="dictionary">Dictionary containing key/value pairs.</param>
        /// <returns>String representation of dictionary.</returns>
        public static string SerializeDictionary(IDictionary<string, string> dictionary)
        {
            var sb = new StringBuilder();

            foreach (var kvp in dictionary)
            {
                // Every pair, including the last one, ends with ';'. Keys and values are not
                // escaped, so any separator inside them will not round-trip through
                // ParseAsDictionary.
                sb.Append(kvp.Key).Append(DictionaryKeyValueSeparator).Append(kvp.Value).Append(DictionaryPairSeparator);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Serialises an Enumerable to a delimited string.
        /// </summary>
        /// <param name="enumerable">The collection to serialise.</param>
        /// <typeparam name="T">Any type.</typeparam>
        /// <returns>String representation of an arry.</returns>
        public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
        {
            // Items are written with ToString and no escaping. An empty enumerable gives an empty
            // string, which ParseAsCollection reads back as an empty list.
            return string.Join(ListSeparator.ToString(), enumerable);
        }
    }
}
