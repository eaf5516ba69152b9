/*
 * Converts staging setting strings to and from lists and dictionaries. Lists are comma-separated
 * and dictionaries are written as 'key,value;' pairs. The serializers produce the shapes the
 * parsers read but do no escaping, so items, keys and values must not contain ',' or ';'.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V173
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Logging;

    internal static class StagingConfigurationValueParserSerializer
    {
        private const char DictionaryPairSeparator = ';';
        private const char DictionaryKeyValueSeparator = ',';
        /// <summary>
        /// This is the same character as the key/value separator, so a dictionary value cannot
        /// itself carry a comma-separated list.
        /// </summary>
        private const char ListSeparator = ',';

        public static IEnumerable<string> ParseAsCollection(string value)
        {
            var enumerable = value.Split(ListSeparator);
            // Empty items are dropped. For example, "a,,b," gives ["a","b"] and "" gives an empty
            // list.
            return enumerable.Where(pair => pair.Length > 0).ToList();
        }

        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            var dictionary = new Dictionary<string, string>();

            var pairs = value.Split(DictionaryPairSeparator).Where(pair => pair.Length > 0);
            var pairsList = pairs.Select(pair => pair.Split(DictionaryKeyValueSeparator)).ToList();

            foreach (var keyValueSet in pairsList)
            {
                // Each pair must split into exactly two parts. "k" and "k,v,x" both throw, while
                // ",v" gives an empty key.
                if (keyValueSet.Length != 2)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse configuration value '" + value + "' to a dictionary.", null, ReadConfigurationFailureReason.BadFormat);
                }

                // Indexer assignment lets a repeated key keep its last value instead of throwing.
                dictionary[keyValueSet[0]] = keyValueSet[1];
            }

            return dictionary;
        }

        public static string SerializeDictionary(IDictionary<string, string> dictionary)
        {
            var serialized = new StringBuilder();
            foreach (var pair in dictionary)
            {
                // Every pair ends with ';', so {a:1,b:2} becomes "a,1;b,2;". The trailing empty
                // piece is filtered out when parsed back.
                serialized.Append(pair.Key).Append(DictionaryKeyValueSeparator).Append(pair.Value).Append(DictionaryPairSeparator);
            }

            return serialized.ToString();
        }

        public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
        {
            // Items are written in their string form. Empty items written here disappear again in
            // ParseAsCollection.
            return string.Join(ListSeparator.ToString(), enumerable);
        }
    }
}
