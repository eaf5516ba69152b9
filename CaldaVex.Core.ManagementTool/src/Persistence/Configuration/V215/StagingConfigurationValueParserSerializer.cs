/*
 * Converts between the flat strings stored in staging settings and collections: lists are comma
 * separated, dictionaries are semicolon separated key,value pairs.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V215
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Common.Data;

    internal static class StagingConfigurationValueParserSerializer
    {
        private const char DictionaryPairSeparator = ';';

        private const char DictionaryKeyValueSeparator = ',';

        private const char ListSeparator = ',';

        public static IEnumerable<string> ParseAsCollection(string value)
        {
            // Empty items are dropped, so "a,,b," yields [a, b].
            return value.Split(ListSeparator).Where(pair => pair.Length > 0).ToList();
        }

        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            var dictionary = new Dictionary<string, string>();
            var pairs = value.Split(DictionaryPairSeparator).Where(pair => pair.Length > 0);
            var keysAndValues = pairs.Select(pair => pair.Split(DictionaryKeyValueSeparator));
            foreach (string[] keyAndValue in keysAndValues)
            {
                // Each non-empty segment must split into exactly two parts: "k1,v1;k2,v2;" parses,
                // but "k1" or "k1,v1,x" throws BadFormat; a repeated key keeps its last value.
                if (keyAndValue.Length != 2)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse configuration value '" + value + "' to a dictionary.", null, ReadConfigurationFailureReason.BadFormat);
                }

                dictionary[keyAndValue[0]] = keyAndValue[1];
            }

            return dictionary;
        }

        public static string SerializeDictionary(IDictionary<string, string> dictionary)
        {
            var builder = new StringBuilder();
            foreach (var pair in dictionary)
            {
                // Every pair ends with a semicolon, which ParseAsDictionary drops as an empty
                // segment; keys or values containing a comma or semicolon will not read back the
                // same.
                builder.Append(pair.Key).Append(DictionaryKeyValueSeparator).Append(pair.Value).Append(DictionaryPairSeparator);
            }

            return builder.ToString();
        }

        public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
        {
            return string.Join(ListSeparator.ToString(), enumerable);
        }
    }
}
