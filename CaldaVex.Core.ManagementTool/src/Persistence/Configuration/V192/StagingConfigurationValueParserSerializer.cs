using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V192
{
    /// <summary>
    /// Parses configuration values from strings, converting them into collections/dictionaries.
    /// </summary>
    internal static class StagingConfigurationValueParserSerializer
    {
        /// <summary>
        /// The pair separator differs from the key/value separator, so "a,1;b,2" reads as two
        /// pairs.
        /// </summary>
        private const char DictionaryPairSeparator = ';';

        private const char DictionaryKeyValueSeparator = ',';

        private const char ListSeparator = ',';

        private const char EnumerableTupleItemSeparator = ';';

        /// <summary>
        /// Separator array for tuple parts.
        /// </summary>
        private static readonly char[] TuplePartSeparators = new char[] { TuplePartSeparator };

        private const char TuplePartSeparator = ',';

        /// <summary>
        /// Parses a string value from the staging configuration to a collection of values.
        /// </summary>
        /// <param name="value">The configuration value.</param>
        /// <returns>A collection parsed from the value string.</returns>
        public static IEnumerable<string> ParseAsCollection(string value)
        {
            // Empty entries are dropped, so "a,,b," gives ["a","b"] and an empty string gives an
            // empty list.
            return value
                .Split(ListSeparator)
                .Where(pair => pair.Length > 0)
                .ToList<string>();
        }

        /// <summary>
        /// Parses a string value from the staging configuration to a dictionary of key/value pairs.
        /// </summary>
        /// <param name="value">The configuration value.</param>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}"></exception>
        /// <returns>A dictionary parsed from the value string.</returns>
        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            var dictionary = new Dictionary<string, string>();

            var pairs = value
                .Split(DictionaryPairSeparator)
                .Where(pair => pair.Length > 0);

            // Values cannot contain a comma: "a,1,2" splits into three parts and fails the length
            // check.
            foreach (var pair in pairs.Select(pair => pair.Split(DictionaryKeyValueSeparator)))
            {
                if (pair.Length != 2)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>($"Failed to parse configuration value '{value}' to a dictionary.",
                        null, ReadConfigurationFailureReason.BadFormat);
                }

                // A repeated key does not throw; the last occurrence wins, so "a,1;a,2" gives a=2.
                dictionary[pair[0]] = pair[1];
            }

            return dictionary;
        }

        /// <summary>
        /// Parses a string value from the staging configuration to a collection of values, where each value is the specified <paramref name="tupleSize"/> in length.
        /// </summary>
        /// <typeparam name="T">The type of item in the collection.</typeparam>
        /// <param name="value">The configuration value.</param>
        /// <param name="tupleSize">The size of each tuple in the string value.</param>
        /// <param name="itemFactory">A factory that generates an item of type TItem from a string array as a parameter.</param>
        /// <returns>A collection of item parsed from the value string.</returns>
        public static IEnumerable<T> ParseAsTupleCollection<T>(string value, int tupleSize, Func<string[], T> itemFactory)
        {
            // Empty segments are not removed here, but they are dropped by the length filter below
            // unless tupleSize is 1.
            var valueTuples = value.Split(EnumerableTupleItemSeparator);

            return valueTuples
                .Select(v => v.Split(TuplePartSeparators, tupleSize))
                .Where(v => v.Length == tupleSize)
                .Select(itemFactory)
                .ToList();
        }

        /// <summary>
        /// Converts a dictionary to a string suitable for serialization to the staging configuration.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>A string containing a serialized version of the dictionary.</returns>
        public static string SerializeDictionary(IDictionary<string, string> dictionary)
        {
            var stringBuilder = new StringBuilder();
            foreach (var keyValuePair in dictionary)
            {
                // Every pair ends with ';', so {a:1,b:2} becomes "a,1;b,2;"; the parser ignores
                // the trailing empty segment.
                stringBuilder.Append(keyValuePair.Key).Append(',').Append(keyValuePair.Value).Append(';');
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Converts an enumerable to a string suitable for serialization to the staging configuration.
        /// </summary>
        /// <param name="enumerable">The enumerable.</param>
        /// <returns>A string containing a serialized version of the enumerable.</returns>
        public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
        {
            // Items go through ToString; an item containing a comma would be split into two on
            // parsing.
            return string.Join(ListSeparator.ToString(), enumerable);
        }

        /// <summary>
        /// Converts a collection of tuples to a string suitable for serialization to the staging configuration.
        /// </summary>
        /// <param name="items">The collection.</param>
        /// <param name="flattenFunc">A function which turns <typeparamref name="T"/> into an array of strings representing arguments to be serialised in a tuple.</param>
        /// <returns>A string containing a serialized version of the enumerable.</returns>
        public static string SerializeTupleCollection<T>(IEnumerable<T> items, Func<T, string[]> flattenFunc)
        {
            var valueTuples = items.Select(flattenFunc);
            // Parts are joined with ',', so only the last part may contain a comma and still read
            // back intact.
            var individualTupleValues = valueTuples.Select(i => string.Join(TuplePartSeparator.ToString(), i));
            var groupedString = string.Join(EnumerableTupleItemSeparator.ToString(), individualTupleValues);

            return groupedString;
        }
    }
}
