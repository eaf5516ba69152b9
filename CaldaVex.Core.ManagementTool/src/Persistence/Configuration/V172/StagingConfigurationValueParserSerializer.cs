/*
 * Converts setting strings to and from lists and dictionaries, using ',' between list items and
 * between a key and its value, and ';' between dictionary pairs. All members are static and hold
 * no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V172
{
    internal sealed class StagingConfigurationValueParserSerializer
    {
        #region Constants

        private const char DictionaryPairSeparator = ';';
        private const char DictionaryKeyValueSeparator = ',';
        private const char ListSeparator = ',';

        #endregion Constants

        #region Methods

        public static IEnumerable<string> ParseAsCollection(string value)
        {
            // Empty items are dropped and nothing is trimmed: "a,,b, c," gives "a", "b" and " c".
            // A null value throws NullReferenceException.
            return value.Split(ListSeparator).Where(pair => pair.Length > 0).ToList();
        }

        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            var collection = new Dictionary<string, string>();

            // "k1,v1;k2,v2;" gives {k1: v1, k2: v2}, because the empty piece after the trailing
            // ';' is skipped. A pair such as "k1" or "k,v,w" throws BadFormat, and a repeated key
            // keeps its last value.
            var pairs = value.Split(DictionaryPairSeparator).Where(pair => pair.Length > 0);
            foreach (var pair in pairs.Select(pair => pair.Split(DictionaryKeyValueSeparator)))
            {
                if (pair.Length != 2)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse configuration value '" + value + "' to a dictionary.", null, ReadConfigurationFailureReason.BadFormat);
                }

                collection[pair[0]] = pair[1];
            }

            return collection;
        }

        public static string SerializeDictionary(IDictionary<string, string> dictionary)
        {
            var builder = new StringBuilder();
            foreach (var pair in dictionary)
            {
                // Every pair, including the last, ends with ';', which ParseAsDictionary skips;
                // keys or values that contain ',' or ';' would not parse back.
                builder.Append(pair.Key).Append(DictionaryKeyValueSeparator).Append(pair.Value).Append(DictionaryPairSeparator);
            }

            return builder.ToString();
        }

        public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
        {
            // Each item's ToString is joined with ','; an empty sequence gives "", and empty items
            // vanish when the string is read back with ParseAsCollection.
            return string.Join(ListSeparator.ToString(), enumerable);
        }

        #endregion Methods
    }
}
