/*
 * Converts staging configuration values between strings and collections. Lists are
 * comma-separated, and dictionaries are semicolon-separated pairs of comma-joined keys and values.
 * Empty pieces are dropped when parsing, so a trailing separator produced by serializing parses
 * back cleanly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V167
{
    internal static class StagingConfigurationValueParserSerializer
    {
        /// <summary>
        /// Splits on ',' and drops only empty pieces, without trimming. For example, "a,,b,"
        /// becomes ["a","b"] and "a, b" becomes ["a"," b"]. A null value throws
        /// NullReferenceException.
        /// </summary>
        public static IEnumerable<string> ParseAsCollection(string value)
        {
            return value.Split(ListSeparator).Where(pair => pair.Length > 0).ToList();
        }

        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            var entries = new Dictionary<string, string>();

            // Splits into pairs on ';' and skips empty pairs, so "a,1;b,2;" yields two pairs and
            // "" yields an empty dictionary.
            IEnumerable<string> keyValues = value.Split(DictionaryPairSeparator).Where(pair => pair.Length > 0);
            foreach (var parts in keyValues.Select(pair => pair.Split(DictionaryKeyValueSeparator)))
            {
                // Each pair must contain exactly one ','. Both "a" (one part) and "a,1,2" (three
                // parts) make the whole parse fail with BadFormat.
                if (parts.Length != 2)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>($"Failed to parse configuration value '{value}' to a dictionary.",
                        null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                // The indexer overwrites, so a repeated key keeps its last value. For example,
                // "a,1;a,2" gives a=2.
                entries[parts[0]] = parts[1];
            }

            return entries;
        }

        /// <summary>
        /// Writes each entry as key, comma, value, semicolon, so {a:1, b:2} becomes "a,1;b,2;".
        /// ParseAsDictionary reads that back, provided no key or value contains ',' or ';'.
        /// </summary>
        public static string SerializeDictionary(IDictionary<string, string> dictionary)
        {
            StringBuilder stringBuilder = new StringBuilder();

            foreach (var kvp in dictionary)
            {
                stringBuilder.Append(kvp.Key)
                    .Append(DictionaryKeyValueSeparator)
                    .Append(kvp.Value)
                    .Append(DictionaryPairSeparator);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Joins the items' string forms with ',' and adds no trailing separator. An empty sequence
        /// gives "".
        /// </summary>
        public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
        {
            return string.Join(ListSeparator.ToString(), enumerable);
        }

        private const char DictionaryPairSeparator = ';';

        /// <summary>
        /// The key/value separator and the list separator are both ','.
        /// </summary>
        private const char DictionaryKeyValueSeparator = ',';

        private const char ListSeparator = ',';
    }
}
