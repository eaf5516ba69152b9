using CaldaVex.Core.Common.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V163
{
    /// <summary>
    /// Converts list and dictionary setting values to and from the comma and semicolon text form
    /// used in the staging file.
    /// </summary>
    internal static class StagingConfigurationValueParserSerializer
    {
        /// <summary>
        /// Separator character for a dictionary pair e.g. key;value;anotherKey;anotherValue.
        /// </summary>
        private const char DictionaryPairSeparator = ';';

        /// <summary>
        /// Separator character for a dictionary key value e.g. key,value
        /// </summary>
        private const char DictionaryKeyValueSeparator = ',';

        /// <summary>
        /// Separator character for a list e.g. one,two,three
        /// </summary>
        private const char ListSeparator = ',';

        /// <summary>
        /// Parses a collection type configuration value to a list of strings.
        /// </summary>
        /// <param name="value">The string type value to parse.</param>
        /// <returns>The value parsed to a collection of strings.</returns>
        public static IEnumerable<string> ParseAsCollection(string value)
        {
            // Empty entries are dropped, so "a,,b," gives [a, b] and an empty string gives an
            // empty list. A null value throws.
            return value.Split(ListSeparator).Where(pair => pair.Length > 0).ToList();
        }

        /// <summary>
        /// Parses a dictionary type configuration value to a dictionary.
        /// Example input value: domain1.com,rewrite1.example.com;domain2.com,rewrite2.example.com.
        /// </summary>
        /// <param name="value">The string type value to parse.</param>
        ///  <returns>The value parsed to a dictionary.</returns>
        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            var dictionary = new Dictionary<string, string>();

            // Empty pairs are skipped, so the trailing ';' written by SerializeDictionary parses
            // without error.
            var pairs = value.Split(DictionaryPairSeparator).Where(pair => pair.Length > 0);

            foreach (var keyValueString in pairs.Select(pair => pair.Split(DictionaryKeyValueSeparator)))
            {
                // Every pair needs exactly one comma, so "k" and "k,v,x" are both rejected and the
                // whole value fails.
                if (keyValueString.Length != 2)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>($"Failed to parse configuration value '{value}' to a dictionary.", null, ReadConfigurationFailureReason.BadFormat);
                }

                // For a repeated key the later pair wins, so "a,1;a,2" gives a=2 without an error.
                dictionary[keyValueString[0]] = keyValueString[1];
            }

            return dictionary;
        }

        /// <summary>
        /// Serializes a dictionary as a string.
        /// </summary>
        /// <param name="dictionary">The dictionary to serialize.</param>
        /// <returns>A string representation of the dictionary.</returns>
        public static string SerializeDictionary(IDictionary<string, string> dictionary)
        {
            StringBuilder stringBuilder = new StringBuilder();

            foreach (var kvp in dictionary)
            {
                // Each pair is followed by a separator, so {a:1, b:2} gives "a,1;b,2;". Keys or
                // values that contain ',' or ';' will not parse back.
                stringBuilder.Append(kvp.Key).Append(DictionaryKeyValueSeparator).Append(kvp.Value).Append(DictionaryPairSeparator);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Serializes an enumerable as a string.
        /// </summary>
        /// <typeparam name="T">The type of object contained in the enumerable.</typeparam>
        /// <param name="enumerable">The enumerable to serialize.</param>
        /// <returns>A string representation of the enumerable.</returns>
        public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
        {
            // No entries are escaped, so an item that contains ',' splits into several items when
            // parsed again.
            return string.Join(ListSeparator.ToString(), enumerable);
        }
    }
}
