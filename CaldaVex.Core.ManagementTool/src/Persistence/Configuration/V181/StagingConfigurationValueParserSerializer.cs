/*
 * Converts between configuration strings and collections, with one parse method and one serialize
 * method for each shape. Lists are comma-separated, and dictionaries are written as 'key,value;'
 * pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V181
{
    /// <summary>
    /// Used to parse and serialize specific value types into a configuration value.
    /// </summary>
    internal static class StagingConfigurationValueParserSerializer
    {
        private const char DictionaryPairSeparator = ';';
        private const char DictionaryKeyValueSeparator = ',';
        private const char ListSeparator = ',';

        public static IEnumerable<string> ParseAsCollection(string value)
        {
            // Empty items are dropped, so 'a,,b,' gives [a, b]; surrounding whitespace is kept,
            // and a null value throws when Split is called.
            return value.Split(ListSeparator).Where(pair => pair.Length > 0).ToList();
        }

        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            var dictionaryValues = new Dictionary<string, string>();

            // Separate the serialized value into pairs of key/values.
            IEnumerable<string> pairs = value.Split(DictionaryPairSeparator).Where(pair => pair.Length > 0);

            // Separate each pair into key/value pairs and store each individual key value pair in the dictionary.
            foreach (string[] pair in pairs.Select(pair => pair.Split(DictionaryKeyValueSeparator)))
            {
                // A pair with no comma, or more than one, fails: 'a,b,c;' splits into three parts.
                // ',x' passes with an empty key, and a later duplicate key overwrites the earlier
                // value.
                if (pair.Length != 2)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse configuration value '" + value + "' to a dictionary.", null, ReadConfigurationFailureReason.BadFormat);
                }

                dictionaryValues[pair[0]] = pair[1];
            }

            return dictionaryValues;
        }

        public static string SerializeDictionary(IDictionary<string, string> dictionary)
        {
            var sb = new StringBuilder();

            foreach (KeyValuePair<string, string> pair in dictionary)
            {
                // Each pair ends with ';', so {a:1, b:2} becomes 'a,1;b,2;', and ParseAsDictionary
                // skips the empty piece after the last ';'. A key or value containing ',' or ';'
                // does not parse back to the same entries.
                sb.Append(pair.Key).Append(DictionaryKeyValueSeparator).Append(pair.Value).Append(DictionaryPairSeparator);
            }

            return sb.ToString();
        }

        public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
        {
            // Items are written with their ToString and no trailing separator, so [1, 2] becomes
            // '1,2'; ParseAsCollection reads that back as the strings '1' and '2'.
            return string.Join(ListSeparator.ToString(), enumerable);
        }
    }
}
