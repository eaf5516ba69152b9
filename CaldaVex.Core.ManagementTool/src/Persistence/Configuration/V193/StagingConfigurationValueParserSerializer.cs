/*
 * Converts configuration values between strings and collections using one-character separators:
 * comma for lists, "key,value;" pairs for dictionaries, and ";"-separated items of ","-separated
 * parts for tuples. The parse and serialize methods pair up, but keys, values and list items must
 * not contain the separators, because nothing escapes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V193
{
    internal static class StagingConfigurationValueParserSerializer
    {
        private const char DictionaryPairSeparator = ';';

        private const char DictionaryKeyValueSeparator = ',';

        private const char ListSeparator = ',';

        private const char EnumerableTupleItemSeparator = ';';

        private const char TuplePartSeparator = ',';

        private static readonly char[] TuplePartSeparators = new[] { TuplePartSeparator };

        /// <summary>
        /// Splits on commas and drops empty pieces: "a,,b," gives ["a","b"].
        /// </summary>
        public static IEnumerable<string> ParseAsCollection(string value)
        {
            var items =
                value
                .Split(ListSeparator)
                .Where(pair => pair.Length > 0)
                .ToList();

            return items;
        }

        /// <summary>
        /// "k1,v1;k2,v2;" gives two entries; empty pieces from a trailing ";" are skipped.
        /// </summary>
        public static IDictionary<string, string> ParseAsDictionary(string value)
        {
            var dictionary = new Dictionary<string, string>();

            var pairs = value.Split(DictionaryPairSeparator).Where(pair => pair.Length > 0);
            foreach (var kvp in pairs.Select(pair => pair.Split(DictionaryKeyValueSeparator)))
            {
                // A pair with no comma or with extra commas, such as "k,v,x", fails the whole
                // value.
                if (kvp.Length != 2)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        $"Failed to parse configuration value '{value}' to a dictionary.",
                        failureReason: ReadConfigurationFailureReason.BadFormat);
                }

                // The indexer lets a repeated key keep its last value instead of throwing.
                dictionary[kvp[0]] = kvp[1];
            }

            return dictionary;
        }

        public static IEnumerable<T> ParseAsTupleCollection<T>(string value, int tupleSize, Func<string[], T> itemFactory)
        {
            var items =
                value.Split(EnumerableTupleItemSeparator).Select(v => v.Split(TuplePartSeparators, tupleSize))
                .Where(v => v.Length == tupleSize)
                .Select(itemFactory)
                .ToList();

            return items;
        }

        public static string SerializeDictionary(IDictionary<string, string> dictionary)
        {
            var builder = new StringBuilder();
            foreach (var keyValuePair in dictionary)
            {
                // Every pair gets a trailing ";", which ParseAsDictionary skips as an empty piece.
                builder
                    .Append(keyValuePair.Key)
                    .Append(DictionaryKeyValueSeparator)
                    .Append(keyValuePair.Value)
                    .Append(DictionaryPairSeparator);
            }

            return builder.ToString();
        }

        public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
        {
            // Empty or null items become empty pieces that ParseAsCollection drops, so the list
            // does not round-trip exactly.
            return string.Join(ListSeparator.ToString(), enumerable);
        }

        public static string SerializeTupleCollection<T>(IEnumerable<T> items, Func<T, string[]> flattenFunc)
        {
            var flattenedValues = items.Select(flattenFunc);
            var parts = flattenedValues.Select(i => string.Join(TuplePartSeparator.ToString(), i));
            // No trailing separator is added; the result round-trips only if each item flattens to
            // exactly tupleSize parts.
            var output = string.Join(EnumerableTupleItemSeparator.ToString(), parts);

            return output;
        }
    }
}
