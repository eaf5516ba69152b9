/*
 * Converts between strings and collections for staging configuration values. Lists are comma
 * separated, and dictionaries are semicolon-separated key,value pairs. The serialisers write the
 * same formats the parsers read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39
{
    internal static class StagingConfigurationValueParserSerializer
    {
        #region Configurable constants

        private const char DictionaryPairSeparator = ';';
        private const char DictionaryKeyValueSeparator = ',';

        private const char ListSeparator = ',';

        #endregion

        #region Parsing

        public static IEnumerable<String> ParseAsCollection(String value)
        {
            // Empty entries are dropped and nothing is trimmed: 'a,,b, c' gives 'a', 'b' and ' c'.
            return value.Split(ListSeparator).Where(pair => pair.Length > 0).ToList();
        }

        public static IDictionary<String, String> ParseAsDictionary(String value)
        {
            Dictionary<String, String> results = new Dictionary<String, String>();
            // Example: 'x,1;y,2;' yields {x:1, y:2}, with the empty entry after the final ';'
            // dropped. 'x' or 'x,1,2' has the wrong part count and throws BadFormat, and a
            // repeated key keeps its last value.
            IEnumerable<String> pairs = value.Split(DictionaryPairSeparator).Where(pair => pair.Length > 0);
            foreach (String[] keyValuePair in pairs.Select(pair => pair.Split(DictionaryKeyValueSeparator)))
            {
                if (keyValuePair.Length != 2)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse configuration value '" + value + "' to a dictionary.", null, ReadConfigurationFailureReason.BadFormat);
                }
                results[keyValuePair[0]] = keyValuePair[1];
            }
            return results;
        }

        #endregion

        #region Serialisation

        public static String SerializeDictionary(IDictionary<String, String> dictionary)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<String, String> kvp in dictionary)
            {
                // Every pair gets a trailing ';', so {a:1} becomes 'a,1;', which the parser reads
                // back. Keys and values must not contain ',' or ';' because nothing escapes them.
                sb.Append(kvp.Key).Append(DictionaryKeyValueSeparator).Append(kvp.Value).Append(DictionaryPairSeparator);
            }
            return sb.ToString();
        }

        public static String SerializeEnumerable<T>(IEnumerable<T> enumerable)
        {
            // No trailing separator here, so [1,2] gives '1,2'.
            return string.Join(ListSeparator.ToString(), enumerable);
        }

        #endregion
    }
}
