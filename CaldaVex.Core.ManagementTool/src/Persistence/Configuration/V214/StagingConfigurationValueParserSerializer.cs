/*
 * Converts staging configuration strings to and from collections. Lists use commas; dictionaries
 * use semicolons between pairs and a comma between key and value. Parsing drops empty segments,
 * and no escaping is done.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V214
{
    internal static class StagingConfigurationValueParserSerializer
    {
        private const char DictionaryPairSeparator = ';';
        private const char DictionaryKeyValueSeparator = ',';
        private const char ListSeparator = ',';

        /// <summary>
        /// For example, a,,b, gives a and b. Items are not trimmed, so a space after a comma stays
        /// part of the next item.
        /// </summary>
        public static IEnumerable<string> ParseAsCollection(string value)
        {
            return value.Split(ListSeparator)
                .Where(pair => pair.Length > 0)
                .ToList();
        }

        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            var dictionary = new Dictionary<string, string>();
            var entries = value.Split(DictionaryPairSeparator)
                .Where(pair => pair.Length > 0)
                .Select(pair => pair.Split(DictionaryKeyValueSeparator));
                
            foreach (string[] pair in entries)
            {
                // Each pair must split into exactly two parts, so k,v,x or a lone k fails. A
                // repeated key keeps its last value.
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
            var builder = new StringBuilder();
            foreach (var pair in dictionary)
            {
                // Every pair gets a trailing semicolon, so {a:1, b:2} becomes a,1;b,2;, which
                // ParseAsDictionary reads back because the final empty segment is dropped.
                builder.Append(pair.Key)
                    .Append(DictionaryKeyValueSeparator)
                    .Append(pair.Value)
                    .Append(DictionaryPairSeparator);
            }
            
            return builder.ToString();
        }

        public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
        {
            // Items are joined with commas and no trailing separator. An empty item, as in a,,b,
            // disappears when the string is parsed back.
            return string.Join(ListSeparator.ToString(), enumerable);
        }
    }
}
