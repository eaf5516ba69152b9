/*
 * Splits staging setting strings into lists and dictionaries. Both methods throw on a null value
 * because Split is called on it, and neither trims whitespace around items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V27
{
    internal sealed class StagingConfigurationValueParser 
    {
        #region Fields

        private static readonly char[] DictionaryPairSeparator = new[] { ';' };
        private static readonly char[] DictionaryKeyValueSeparator = new[] { ',' };

        private static readonly char[] ListSeparator = new[] { ',' };

        #endregion
        #region Public Methods

        public static IEnumerable<string> ParseAsCollection(string value)
        {
            // Empty items are dropped, so "a,,b," gives a and b.
            return value.Split(ListSeparator, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            var dictionary = new Dictionary<string, string>();

            var pairs = value.Split(DictionaryPairSeparator, StringSplitOptions.RemoveEmptyEntries);

            // Each non-empty pair must split into exactly two parts. For example, "k1,v1;;k2,v2"
            // gives k1 to v1 and k2 to v2, while "k1" or "k1,v1,x" throws BadFormat. A repeated
            // key keeps its last value.
            foreach (var keyValuePair in pairs.Select(pair => pair.Split(DictionaryKeyValueSeparator)))
            {
                if (keyValuePair.Length != 2)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse configuration value '" + value + "' to a dictionary.", null, ReadConfigurationFailureReason.BadFormat);
                }

                dictionary[keyValuePair[0]] = keyValuePair[1];
            }
            
            return dictionary;
        }

        #endregion
    }
}
