/*
 * Converts between objects and the flat strings kept in the staging configuration. A dictionary is
 * written as key, comma, value and semicolon for each pair, and read back by splitting on those
 * same two characters. A list is written joined by ListSeparator. Parsing discards empty pieces.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V171
{
    /// <summary>
    /// Parses values from the configuration file (which are a list of strings assigned to keys) into objects
    /// and vice versa. These objects can then be consumed by the clients of this class.
    /// </summary>
    internal static class StagingConfigurationValueParserSerializer
    {
        private const char DictionaryKeyValueSeparator = ',';
        private const char DictionaryPairSeparator = ';';
        private const char ListSeparator = ',';

        public static IEnumerable<string> ParseAsCollection(string value)
        {
            // The result is built as a list, so it can be enumerated repeatedly; a null value
            // throws NullReferenceException.
            return value.Split('\u002C').Where(pair => pair.Length > 0).ToList();
        }

        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            Dictionary<string, string> parsedDictionary = new Dictionary<string, string>();
            IEnumerable<string> pairs = value.Split(DictionaryPairSeparator).Where(pair => pair.Length > 0);
            // For example, "a,b;c,d;" splits into "a,b", "c,d" and a dropped empty piece, giving
            // {a=b, c=d}. "a,b,c;" splits into three parts and throws BadFormat, and "a,;" gives
            // key a with an empty value.
            foreach (string[] keyValuePair in pairs.Select(pair => pair.Split(DictionaryKeyValueSeparator)))
            {
                if (keyValuePair.Length != 2)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Failed to parse configuration value '" + value + "' to a dictionary.",
                        null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                // Assigning through the indexer means a repeated key keeps its last value instead
                // of throwing.
                parsedDictionary[keyValuePair[0]] = keyValuePair[1];
            }

            return parsedDictionary;
        }

        public static string SerializeDictionary(IDictionary<string, string> dictionary)
        {
            StringBuilder builder = new StringBuilder();

            foreach (KeyValuePair<string, string> pair in dictionary)
            {
                // Every pair, including the last, ends with the pair separator; ParseAsDictionary
                // drops the resulting empty piece. An empty dictionary gives an empty string.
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
