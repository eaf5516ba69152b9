/*
 * Converts between structured values and the flat strings kept in staging setting values. Lists
 * are comma-joined, dictionaries are written as "key,value;" pairs, and tuple collections are
 * comma-separated parts joined by semicolons, with callers supplying the mapping between their
 * items and the string parts. Separators are written as-is with no escaping, so a key, value or
 * item containing ',' or ';' does not round-trip.
 */
using CaldaVex.Core.Common.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
	internal static class StagingConfigurationValueParserSerializer
	{
		private const char DictionaryPairSeparator = ';';
		private const char DictionaryKeyValueSeparator = ',';
		private const char ListSeparator = ',';

		private const char EnumerableTupleItemSeparator = ';';
		private const char TuplePartSeparator = ',';

		private static readonly char[] TuplePartSeparators = new char[] { TuplePartSeparator };

		/// <summary>
		/// Empty segments are dropped: "a,,b," gives ["a", "b"], and an empty string gives an empty
		/// list.
		/// </summary>
		public static IEnumerable<string> ParseAsCollection(string value)
		{
			return value
				.Split(new[] { ListSeparator })
				.Where(pair => pair.Length > 0)
				.ToList();
		}

		public static IDictionary<string, string> ParseAsDictionary(string value)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();

			IEnumerable<string> rawPairs = value
				.Split(new[] { DictionaryPairSeparator })
				.Where(pair => pair.Length > 0);

			foreach (string[] rawPair in rawPairs.Select(pair => pair.Split(new[] { DictionaryKeyValueSeparator })))
			{
				// Each non-empty segment needs exactly one comma: "a,1;b" throws on "b", and so
				// does "a,1,2". The trailing ';' written by SerializeDictionary yields an empty
				// segment that the filter above already removed.
				if (rawPair.Length != 2)
				{
					throw new DataReadException<ReadConfigurationFailureReason>(
						$"Failed to parse configuration value '{value}' to a dictionary.", null, ReadConfigurationFailureReason.BadFormat);
				}

				// The indexer is used, so a repeated key keeps its last value rather than
				// throwing.
				dictionary[rawPair[0]] = rawPair[1];
			}

			return dictionary;
		}

		public static IEnumerable<T> ParseAsTupleCollection<T>(string value, int tupleSize, Func<string[], T> itemFactory)
		{
			string[] items = value.Split(EnumerableTupleItemSeparator);

			// Splitting with a count of tupleSize leaves extra commas in the last part: with size
			// 2, "a,b,c" gives ["a", "b,c"]. Segments with fewer parts, including empty ones, are
			// dropped silently.
			return items
				.Select(v => v.Split(TuplePartSeparators, tupleSize))
				.Where(v => v.Length == tupleSize)
				.Select(itemFactory)
				.ToList();
		}

		public static string SerializeDictionary(IDictionary<string, string> dictionary)
		{
			StringBuilder builder = new StringBuilder();

			foreach (var pair in dictionary)
			{
				// {x:1, y:2} becomes "x,1;y,2;" in the dictionary's enumeration order, trailing
				// semicolon included.
				builder.Append(pair.Key).Append(DictionaryKeyValueSeparator).Append(pair.Value).Append(DictionaryPairSeparator);
			}

			return builder.ToString();
		}

		public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
		{
			// Each item is turned into text with ToString, and a null item becomes an empty
			// segment, which ParseAsCollection then drops.
			return string.Join(ListSeparator.ToString(), enumerable);
		}

		public static string SerializeTupleCollection<T>(IEnumerable<T> items, Func<T, string[]> flattenFunc)
		{
			IEnumerable<string[]> mappedItems = items.Select(flattenFunc);
			// [["a","1"],["b","2"]] becomes "a,1;b,2", with no trailing separator, which
			// ParseAsTupleCollection reads back when the part count matches.
			IEnumerable<string> stringItems = mappedItems.Select(i => string.Join(TuplePartSeparator.ToString(), i));
			string joined = string.Join(EnumerableTupleItemSeparator.ToString(), stringItems);

			return joined;
		}
	}
}
