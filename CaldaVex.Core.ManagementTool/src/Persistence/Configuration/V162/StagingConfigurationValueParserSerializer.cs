using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V162
{
    /// <summary>Parses value text as data structures and serializes values as text.</summary>
    internal static class StagingConfigurationValueParserSerializer
    {
        /// <summary>
        /// A dictionary value is stored as "k1,v1;k2,v2;". Pairs are split on ';' and each pair on
        /// ','. Keys and values cannot contain either separator.
        /// </summary>
        private const char DictionaryPairSeparator = ';';
        private const char DictionaryKeyValueSeparator = ',';

        /// <summary>
        /// The list separator is the same character as the key/value separator, so a list element
        /// cannot hold a comma.
        /// </summary>
        private const char ListSeparator = ',';

        /// <summary>Parses configuration value text as a collection.</summary>
        /// <param name="value">The configuration value text.</param>
        public static IEnumerable<string> ParseAsCollection(string value)
        {
            // A null value throws NullReferenceException. Empty items are dropped, so "a,,b,"
            // parses to ["a","b"] and "" parses to an empty list.
            var splitString = value.Split(ListSeparator);
            return splitString.Where(pair => pair.Length > 0).ToList();
        }

        /// <summary>Parses configuration value text as a dictionary.</summary>
        /// <param name="value">The configuration value text.</param>
        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            var dictionary = new Dictionary<string, string>();

            var splitString = value.Split(DictionaryPairSeparator);

            // Empty pairs are skipped so that the trailing ';' written by SerializeDictionary does
            // not break parsing.
            var nonEmptyPairs = splitString.Where(pair => pair.Length > 0);
            var keyValueArrays = nonEmptyPairs.Select(pair => pair.Split(DictionaryKeyValueSeparator));

            foreach (var keyValueArray in keyValueArrays)
            {
                // A pair with no comma or more than one comma, such as "a" or "a,b,c", fails the
                // whole value. An empty key or value, as in ",b", is accepted.
                if (keyValueArray.Length != 2)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        $"Failed to parse configuration value '{value}' to a dictionary.",
                        null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                // Assignment through the indexer means a repeated key keeps its last value instead
                // of throwing.
                dictionary[keyValueArray[0]] = keyValueArray[1];
            }

            return dictionary;
        }

        /// <summary>Serializes a dictionary as configuration value text.</summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>
        ///     String representation of <paramref name="dictionary" />, in the form:
        ///     key0,value0;key1,value1;key2,value2; Returns empty string if <paramref name="dictionary" /> is empty.
        /// </returns>
        public static string SerializeDictionary(IDictionary<string, string> dictionary)
        {
            var stringBuilder = new StringBuilder();

            // Every pair ends with ';', so {a:1,b:2} becomes "a,1;b,2;". No escaping is done, so
            // separators inside keys or values would not survive a round trip.
            foreach (var pair in dictionary)
            {
                stringBuilder.Append(pair.Key)
                    .Append(DictionaryKeyValueSeparator)
                    .Append(pair.Value)
                    .Append(DictionaryPairSeparator);
            }

            return stringBuilder.ToString();
        }

        /// <summary>Serializes an enumerable as configuration value text.</summary>
        /// <param name="enumerable">The enumerable.</param>
        /// <returns>
        ///     String representation of <paramref name="enumerable" />,
        ///     concatenated using the <see cref="string.Join" />
        ///     semantic.
        /// </returns>
        public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
        {
            // Elements are written with ToString. Empty elements are written, but
            // ParseAsCollection drops them, so a round trip can lose items.
            return string.Join(ListSeparator.ToString(), enumerable);
        }
    }
}
