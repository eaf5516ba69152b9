/*
 * Converts staging configuration strings to and from lists and dictionaries. A list is comma
 * separated, and a dictionary is key,value pairs separated by semicolons.
 */
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V213
{
    internal static class StagingConfigurationValueParserSerializer
    {
        private const char DictionaryPairSeparator = ';';
        private const char DictionaryKeyValueSeparator = ',';
        private const char ListSeparator = ',';

        public static IEnumerable<string> ParseAsCollection(string value)
        {
            // Empty entries are dropped but whitespace is kept, so "a,,b, " gives a, b and a
            // single space.
            List<string> list = value.Split(ListSeparator).Where(pair => pair.Length > 0).ToList();
            return list;
        }

        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            var dictionary = new Dictionary<string, string>();
            var pairs = value.Split(DictionaryPairSeparator).Where(pair => pair.Length > 0);
            foreach (var array in pairs.Select(pair => pair.Split(DictionaryKeyValueSeparator)))
            {
                // Each nonempty pair must split into exactly two parts: "k,v" works, while "k" or
                // "k,v,x" throws BadFormat, so keys and values cannot contain a comma.
                if (array.Length != 2)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Failed to parse configuration value '" + value + "' to a dictionary.", null, ReadConfigurationFailureReason.BadFormat);
                }

                // The indexer lets a repeated key overwrite the earlier value, so "a,1;a,2" maps a
                // to 2.
                dictionary[array[0]] = array[1];
            }

            return dictionary;
        }

        public static string SerializeDictionary(IDictionary<string, string> dictionary)
        {
            var builder = new System.Text.StringBuilder();
            foreach (var pair in dictionary)
            {
                // Each pair ends with a semicolon, so {a:1, b:2} becomes "a,1;b,2;", and
                // ParseAsDictionary drops the empty trailing piece. An empty dictionary gives an
                // empty string.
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
