using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V177
{
    // ReSharper disable once InconsistentNaming
    /// <summary>
    /// Provides methods for converting .NET types to and from a string representation 
    /// that can be stored as a configuration property value.
    /// </summary>
    internal static class StagingConfigurationValueParserSerializer
    {
        #region Constants

        /// <summary>
        /// Pairs are split on ';' and then key from value on ','. For example "a,1;b,2;" gives
        /// {a:1, b:2}.
        /// </summary>
        private const char DictionaryPairSeparator = ';';
        private const char DictionaryKeyValueSeparator = ',';

        /// <summary>
        /// This is the same character as the key/value separator, so a list item containing ','
        /// cannot round-trip.
        /// </summary>
        private const char ListSeparator = ',';

        #endregion

        #region Public methods

        /// <summary>
        /// Parses the given string and returns a collection.
        /// </summary>
        /// <param name="value">The string to parse.</param>
        /// <returns>A collection of strings.</returns>
        public static IEnumerable<string> ParseAsCollection(string value)
        {
            // We filter empty results to cater for strings like "," where we would otherwise
            // end up with an array like ["", ""].
            return value.Split(ListSeparator)
                        .Where(pair => pair.Length > 0)
                        .ToList();
        }

        /// <summary>
        /// Parses the given string and returns a dictionary.
        /// </summary>
        /// <param name="value">The string to parse.</param>
        /// <returns>A dictionary containing the key/value pairs.</returns>
        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            // Keys are compared by ordinal value, so keys that differ only in letter case are kept
            // as separate entries.
            var dictionary = new Dictionary<string, string>();
            
            // We filter empty results to cater for strings like "," where we would otherwise
            // end up with an array like ["", ""].
            var keyValuePairs = value.Split(DictionaryPairSeparator)
                                     .Where(pair => pair.Length > 0);
            // A key or value that contains ',' splits into more than two parts and is rejected;
            // for example "a,1,2" fails.
            foreach (var keyValuePair in keyValuePairs.Select(pair => pair.Split(DictionaryKeyValueSeparator)))
            {
                // This also rejects a pair with no separator at all, such as "a".
                if (keyValuePair.Length != 2) throw new DataReadException<ReadConfigurationFailureReason>(String.Format(
                    "Failed to parse configuration value '{0}' to a dictionary.", value), null, ReadConfigurationFailureReason.BadFormat);

                // For a repeated key the last occurrence wins instead of throwing; "a,1;a,2" gives
                // {a:2}.
                dictionary[keyValuePair[0]] = keyValuePair[1];
            }

            return dictionary;
        }

        /// <summary>
        /// Serializes the given dictionary to a string.
        /// </summary>
        /// <param name="dictionary">The dictionary to serialize.</param>
        /// <returns>A string containing the serialized dictionary.</returns>
        public static string SerializeDictionary(IDictionary<string, string> dictionary)
        {
            // Every pair is followed by ';', so {a:1} becomes "a,1;". ParseAsDictionary drops the
            // empty entry after the final separator.
            var builder = new StringBuilder();
            foreach (var item in dictionary)
            {
                builder.Append(item.Key)
                       .Append(DictionaryKeyValueSeparator)
                       .Append(item.Value)
                       .Append(DictionaryPairSeparator);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Serializes the given enumerable to a string.
        /// </summary>
        /// <param name="enumerable">The enumerable to serialize.</param>
        /// <returns>A string containing the serialized enumerable.</returns>
        public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
        {
            // An empty sequence gives "", which ParseAsCollection turns back into an empty list.
            return String.Join(ListSeparator.ToString(), enumerable);
        }

        #endregion
    }
}
