namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V161
{
    using CaldaVex.Core.Common.Data;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// A simple class offering methods to parse and serialize staging configuration specific input and
    /// output values.
    /// </summary>
    internal static class StagingConfigurationValueParserSerializer
    {
        /// <summary>
        /// The dictionary pair separator, which is used to separate key/value pairs in a
        /// serialized dictionary.
        /// </summary>
        private const char DictionaryPairSeparator = ';';

        /// <summary>
        /// The dictionary key value separator, which is used to separate a key from a value in
        /// a key value pair.
        /// </summary>
        private const char DictionaryKeyValueSeparator = ',';

        /// <summary>
        /// The list separator, which is used to separate values in a serialized list.
        /// </summary>
        private const char ListSeparator = ',';

        /// <summary>
        /// Parses a value in the form "a,b,c,d..." into a collection of strings, using a comma (',')
        /// as the separator. Empty entries are skipped.
        /// </summary>
        /// <param name="value">
        /// The value to parse.
        /// </param>
        /// <returns>
        /// An <see cref="IEnumerable{T}"/> where T is string, containing all of the pairs contained in the value.
        /// </returns>
        public static IEnumerable<string> ParseAsCollection(string value)
        {
            // Entries are split only on commas, with no escaping, so an item that contains a comma
            // comes back as two items. Empty entries are dropped, so "a,,b" gives two items and an
            // empty value gives an empty list. The result is materialised with ToList, so later
            // enumeration does not re-split the string.
            return value.Split(ListSeparator).Where(pair => pair.Length > 0).ToList();
        }

        /// <summary>
        /// Parses a value in the form "a,b;c,d;..." into an <see cref="IDictionary{TKey, TValue}"/> 
        /// where the key/value pairs are separated by a ';' and each key and value are separated by a ','.
        /// </summary>
        /// <param name="value">
        /// The value to parse.
        /// </param>
        /// <returns>
        /// An <see cref="IDictionary{TKey, TValue}"/> where TKey is string and TValue is string, containing 
        /// all of the pairs contained in the value.
        /// </returns>
        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            // Keys compare with the default ordinal comparer, so "A" and "a" are kept as separate
            // keys.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // Empty pairs are skipped, so the trailing ';' written by SerializeDictionary and an
            // empty value both parse cleanly. "a,b;" gives one pair and "" gives an empty
            // dictionary.
            IEnumerable<string> pairs = value.Split(DictionaryPairSeparator).Where(pair => pair.Length > 0);
            // Each pair must split into exactly two parts on ','. Keys and values therefore cannot
            // contain ',' or ';', because there is no escaping.
            foreach (string[] pair in pairs.Select(pair => pair.Split(DictionaryKeyValueSeparator)))
            {
                // "a" (no separator) and "a,b,c" (two separators) both land here. "a," passes,
                // giving key "a" with an empty value.
                if (pair.Length != 2)
                {
                    // The whole raw value goes into the message so the bad setting can be seen.
                    // There is no inner exception because the format check itself found the fault.
                    throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse configuration value '" + value + "' to a dictionary.", null, ReadConfigurationFailureReason.BadFormat);
                }

                // The indexer is used instead of Add, so a duplicate key does not throw and the
                // last occurrence wins. "a,1;a,2" gives a=2.
                dictionary[pair[0]] = pair[1];
            }

            return dictionary;
        }

        /// <summary>
        /// Serializes the given dictionary as a string in the form "a,b;c,d;..." (as described in <see cref="ParseAsDictionary"/>.
        /// </summary>
        /// <param name="dictionary">
        /// The dictionary to serialize.
        /// </param>
        /// <returns>
        /// A string serialized representation of the dictionary.
        /// </returns>
        public static string SerializeDictionary(IDictionary<string, string> dictionary)
        {
            // Every pair, including the last, ends with ';'. {a:1, b:2} becomes "a,1;b,2;".
            // ParseAsDictionary skips the empty trailing entry. An empty dictionary serialises to
            // "".
            StringBuilder dictionaryBuilder = new StringBuilder();
            foreach (var pair in dictionary)
            {
                // Keys and values are written as they are. One that contains ',' or ';' produces
                // text that ParseAsDictionary will reject or split differently.
                dictionaryBuilder.Append(pair.Key).Append(DictionaryKeyValueSeparator).Append(pair.Value).Append(DictionaryPairSeparator);
            }

            return dictionaryBuilder.ToString();
        }

        /// <summary>
        /// Serializes the given enumerable as a string in the form "a,b,c,d..." (as described in <see cref="ParseAsCollection"/>.
        /// </summary>
        /// <param name="enumerable">
        /// The enumerable to serialize.
        /// </param>
        /// <returns>
        /// A string serialized representation of the enumerable.
        /// </returns>
        public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
        {
            // Each element is turned into text by string.Join. [1,2,3] becomes "1,2,3". Elements
            // containing ',' or empty elements do not survive a round trip through
            // ParseAsCollection, which splits on ',' and drops empty entries.
            return string.Join(ListSeparator.ToString(), enumerable);
        }
    }
}
