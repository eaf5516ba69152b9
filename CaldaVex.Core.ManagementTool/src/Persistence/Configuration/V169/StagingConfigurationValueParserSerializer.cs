/*
 * Converts configuration values between single strings and lists or string maps. Commas separate
 * list items and a key from its value, semicolons separate map pairs, and each parse drops empty
 * segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V169
{
    internal static class StagingConfigurationValueParserSerializer
    {
        private const char DictionaryPairSeparator = ';';
        private const char DictionaryKeyValueSeparator = ',';
        private const char ListSeparator = ',';

        public static IEnumerable<string> ParseAsCollection(string value)
        {
            return value.Split(ListSeparator).Where(pair => pair.Length > 0).ToList();
        }

        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            var dictionary = new Dictionary<string, string>();

            // "a,1;;b,2;" yields {a:1, b:2}. A segment such as "a" or "a,1,2" throws BadFormat, a
            // repeated key keeps its last value, and no whitespace is trimmed.
            foreach (var pair in value.Split(DictionaryPairSeparator).Where(pair => pair.Length > 0).Select(pair => pair.Split(DictionaryKeyValueSeparator)))
            {
                if (pair.Length != 2)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse configuration value '" + value + "' to a dictionary.", null, ReadConfigurationFailureReason.BadFormat);
                }

                dictionary[pair[0]] = pair[1];
            }

            return dictionary;
        }

        public static string SerializeDictionary(IDictionary<string, string> dictionary)
        {
            StringBuilder sb = new StringBuilder();

            foreach(var pair in dictionary)
            {
                // Every pair, the last included, ends with ';', which ParseAsDictionary skips as
                // an empty segment. The output round-trips only if no key or value contains ',' or
                // ';'.
                sb.Append(pair.Key).Append(DictionaryKeyValueSeparator).Append(pair.Value).Append(DictionaryPairSeparator);
            }

            return sb.ToString();
        }

        public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
        {
            // ["a","","b"] gives "a,,b", which ParseAsCollection reads back as just a and b.
            return string.Join(ListSeparator.ToString(), enumerable);
        }
    }
}
