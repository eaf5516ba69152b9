/*
 * Converts between flat configuration strings and lists, dictionaries and tuple sequences, using
 * ';' between entries and ',' within them. Each Serialize method writes the format its Parse
 * counterpart reads. Values round-trip as long as no element is empty or contains a separator
 * character.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaldaVex.Core.Common.Data;

#endregion

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V188
{
	internal static class StagingConfigurationValueParserSerializer
	{
		#region Read

		public static IEnumerable<string> ParseAsCollection(string value)
		{
			// Empty entries are dropped, so "a,,b," yields a and b. Whitespace is kept, so "a, b"
			// yields "a" and " b".
			return value.Split(ListSeparator).Where(pair => pair.Length > 0).ToList();
		}

		public static IDictionary<string, string> ParseAsDictionary(string value)
		{
			var results = new Dictionary<string, string>();

			// Get pairs
			var elements = value.Split(DictionaryPairSeparator).Where(pair => pair.Length > 0);

			// Split each pair into key/value and assign to results
			foreach (var parts in elements.Select(pair => pair.Split(DictionaryKeyValueSeparator)))
			{
				// Each non-empty pair must split into exactly two parts: "x,1;y,2;" gives x=1 and
				// y=2, while "x,1,2" throws. A repeated key keeps its last value.
				if (parts.Length != 2)
				{
					throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse configuration value '" + value + "' to a dictionary.", null, ReadConfigurationFailureReason.BadFormat);
				}

				results[parts[0]] = parts[1];
			}

			return results;
		}

		public static IEnumerable<T> ParseAsTupleCollection<T>(string value, int tupleSize, Func<string[], T> itemFactory)
		{
			var elements = value.Split(EnumerableTupleItemSeparator);

			// Splitting with a count of tupleSize keeps any extra commas in the last part, and
			// shorter entries are silently skipped. With size 3, "h,u,p,q;h2,u2" yields one item
			// built from h, u and "p,q".
			return elements.Select(v => v.Split(TuplePartSeparators, tupleSize)).Where(v => (v.Length == tupleSize)).Select(itemFactory).ToList();
		}

		#endregion

		#region Write

		public static string SerializeDictionary(IDictionary<string, string> dictionary)
		{
			var stringBuilder = new StringBuilder();

			foreach (var pair in dictionary)
			{
				// Every pair gets a trailing ';', which ParseAsDictionary tolerates because it
				// drops empty pairs. An empty dictionary serializes to an empty string.
				stringBuilder.Append(pair.Key).Append(DictionaryKeyValueSeparator).Append(pair.Value).Append(DictionaryPairSeparator);
			}

			return stringBuilder.ToString();
		}

		public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
		{
			return string.Join(ListSeparator.ToString(), enumerable);
		}

		public static string SerializeTupleCollection<T>(IEnumerable<T> items, Func<T, string[]> flattenFunc)
		{
			var tuples = items.Select(flattenFunc);

			var tupleStrings = tuples.Select(i => string.Join(TuplePartSeparator.ToString(), i));

			var result = string.Join(EnumerableTupleItemSeparator.ToString(), tupleStrings);

			return result;
		}

		#endregion

		#region Separators

		private const char DictionaryPairSeparator = ';';
		
		private const char DictionaryKeyValueSeparator = ',';
		
		private const char ListSeparator = ',';
		
		private const char EnumerableTupleItemSeparator = ';';
		
		private const char TuplePartSeparator = ',';

		private static readonly char[] TuplePartSeparators = new [] { TuplePartSeparator };

		#endregion
	}
}
