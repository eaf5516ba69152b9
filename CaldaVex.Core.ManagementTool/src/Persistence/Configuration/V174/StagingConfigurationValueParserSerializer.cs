/*
 * Converts setting strings from the staging file into lists and dictionaries and back. Lists use
 * ',' between items, and dictionaries use ',' between key and value with ';' ending each pair.
 * Nothing is escaped, so separator characters inside data break the round trip.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V174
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
        /// This shares its character with DictionaryKeyValueSeparator.
        /// </summary>
        private const char ListSeparator = ',';

        public static IEnumerable<string> ParseAsCollection(string value)
        {
            var enumerable = value.Split(ListSeparator);
            // Empty pieces are filtered out, so "x,,y" gives ["x","y"], and a null value throws on
            // Split.
            return enumerable.Where(pair => pair.Length > 0).ToList();
        }

        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            var dictionary = new Dictionary<string, string>();

            var pairs = value.Split(DictionaryPairSeparator).Where(pair => pair.Length > 0);
            var pairsList = pairs.Select(pair => pair.Split(DictionaryKeyValueSeparator)).ToList();

            foreach (var keyValueSet in pairsList)
            {
                // A pair with no comma or with extra commas throws BadFormat. For example, "a,1;b"
                // fails on "b".
                if (keyValueSet.Length != 2)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse configuration value '" + value + "' to a dictionary.", null, ReadConfigurationFailureReason.BadFormat);
                }

                // Later duplicates overwrite earlier ones: "a,1;a,2" yields {a:2}.
                dictionary[keyValueSet[0]] = keyValueSet[1];
            }

            return dictionary;
        }

        public static string SerializeDictionary(IDictionary<string, string> dictionary)
        {
            var serialized = new StringBuilder();
            foreach (var pair in dictionary)
            {
                // Each pair is written with a trailing ';', and an empty dictionary gives an empty
                // string.
                serialized.Append(pair.Key).Append(DictionaryKeyValueSeparator).Append(pair.Value).Append(DictionaryPairSeparator);
            }

            return serialized.ToString();
        }

        public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
        {
            // Values are joined using their string form. Empty results are dropped again by
            // ParseAsCollection, so they do not survive a round trip.
            return string.Join(ListSeparator.ToString(), enumerable);
        }
    }
}
