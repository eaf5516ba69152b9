/*
 * Converts staging setting strings to and from lists and dictionaries. Lists are comma-separated,
 * and dictionary entries are key,value pairs each ended by a semicolon. Items are not trimmed or
 * escaped, so a key, value or item containing a comma or semicolon does not round-trip.
 */
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V311
{
    [LogEntryExitAspect]
    internal sealed class StagingConfigurationValueParserSerializer
    {
        private const char DictionaryPairSeparator = ';';
        private const char DictionaryKeyValueSeparator = ',';
        private const char ListSeparator = ',';

        public static IEnumerable<string> ParseAsCollection(string value)
        {
            // Empty items are dropped, so "a,,b," yields a and b. Spaces are kept, so "a, b"
            // yields "a" and " b".
            return value.Split(ListSeparator).Where(pair => pair.Length > 0).ToList();
        }

        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            var dictionary = new Dictionary<string, string>();
            IEnumerable<string> pairs = value.Split(DictionaryPairSeparator).Where(pair => pair.Length > 0);

            foreach (var keyValue in pairs.Select(pair => pair.Split(DictionaryKeyValueSeparator)))
            {
                // "k1,v1;k2,v2;" gives two entries, while "k1,v1,x" splits into three parts and
                // fails. A repeated key keeps its last value.
                if (keyValue.Length != 2)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse configuration value '" + value + "' to a dictionary.", null, ReadConfigurationFailureReason.BadFormat);
                }

                dictionary[keyValue[0]] = keyValue[1];
            }

            return dictionary;
        }

        public static string SerializeDictionary(IDictionary<string, string> dictionary)
        {
            var builder = new StringBuilder();
            foreach (var pair in dictionary)
            {
                // {a:1, b:2} becomes "a,1;b,2;". The trailing semicolon does no harm because
                // ParseAsDictionary skips empty pairs.
                builder.Append(pair.Key).Append(DictionaryKeyValueSeparator)
                        .Append(pair.Value).Append(DictionaryPairSeparator);
            }
            return builder.ToString();
        }

        public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
        {
            // ["a","b"] becomes "a,b". ParseAsCollection reverses this but drops any empty items.
            return string.Join(ListSeparator.ToString(), enumerable);
        }
    }
}
