using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V187
{
	/// <summary>
	/// Converts staged text values to collections and back. Keys, values and items must not contain
	/// ',' or ';', because nothing is escaped and a round trip would split them.
	/// </summary>
	internal static class StagingConfigurationValueParserSerializer
	{
		#region Constants

		private const char DictionaryPairSeparator = ';';

		private const char DictionaryKeyValueSeparator = ',';

		private const char ListSeparator = ',';

		private const char EnumerableTupleItemSeparator = ';';

		#endregion

		#region Methods

	    /// <summary>
	    /// Empty items are dropped: "a,,b," gives [a, b], and "" gives an empty list. A null value
	    /// throws.
	    /// </summary>
	    public static IEnumerable<string> ParseAsCollection(string value)
		{
			var items = value.Split(ListSeparator)
			                 .Where(pair => pair.Length > 0)
			                 .ToList();

			return items;
		}

		/// <summary>
		/// A trailing ';' is tolerated, so "k1,v1;k2,v2;" gives two entries. A repeated key keeps
		/// its last value. Any pair without exactly one ',' fails the whole value as BadFormat.
		/// </summary>
		public static IDictionary<string, string> ParseAsDictionary(string value)
		{
			var result = new Dictionary<string, string>();

			var pairs = value.Split(DictionaryPairSeparator)
							 .Where(pair => pair.Length > 0);

			var tokens = pairs.Select(pair => pair.Split(DictionaryKeyValueSeparator));

			foreach (var token in tokens)
			{
				if (token.Length != 2)
				{
					throw new DataReadException<ReadConfigurationFailureReason>(
						string.Format("Failed to parse configuration value '{0}' to a dictionary.", value),
                        null,
						ReadConfigurationFailureReason.BadFormat);
				}

				// The indexer is used rather than Add, so a duplicate key overwrites instead of
				// throwing.
				result[token[0]] = token[1];
			}

			return result;
		}

		/// <summary>
		/// Allows the parsing of tuples that are separated by a <see cref="EnumerableTupleItemSeparator"/> character
		/// and whose parts are separated by the <see cref="ListSeparator"/> character.
		/// </summary>
		/// <typeparam name="T">Whatever output type you like, that can be constructed by an explicit delegate you provide.</typeparam>
		/// <param name="value">String value to parse (e.g. address,domain;address,domain)</param>
		/// <param name="tupleSize">The size of the constructed tuples (e.g. 2 in the above example).</param>
		/// <param name="itemFactory">Delegate that registers how tuple component parts should generate <typeparamref name="T"/>.</param>
		/// <returns>An enumerable of <typeparamref name="T"/>.</returns>
		public static IEnumerable<T> ParseAsTupleCollection<T>(string value, int tupleSize, Func<string[], T> itemFactory)
		{
			var itemStrings = value.Split(EnumerableTupleItemSeparator);
            
			// The split count keeps extra commas in the last part: "a,b,c" with size 2 gives ["a",
			// "b,c"]. Items with fewer parts, such as a trailing empty item, are silently skipped.
			return itemStrings.Select(v => v.Split(TuplePartSeparators, tupleSize))
				.Where(v => v.Length == tupleSize)
				.Select(itemFactory)
				.ToList();
		}

		/// <summary>
		/// Always ends with a ';' after the last pair, for example "k1,v1;k2,v2;".
		/// ParseAsDictionary accepts this form.
		/// </summary>
		public static string SerializeDictionary(IDictionary<string, string> dictionary)
		{
			var output = new StringBuilder();

			foreach (var entry in dictionary)
			{
				output.Append(entry.Key)
					  .Append(DictionaryKeyValueSeparator)
					  .Append(entry.Value)
					  .Append(DictionaryPairSeparator);
			}

			return output.ToString();
		}

		public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
		{
			// Items are written with ToString. An empty sequence gives "", which ParseAsCollection
			// reads back as an empty list.
			var delimited = string.Join(ListSeparator.ToString(), enumerable);

			return delimited;
		}

		/// <summary>
		/// Each item's parts are joined with ',' and the items with ';', for example "a,b;c,d".
		/// There is no trailing separator.
		/// </summary>
		public static string SerializeTupleCollection<T>(IEnumerable<T> items, Func<T, string[]> flattenFunc)
		{
			var allItemsParts = items.Select(flattenFunc);

			var allItemsStrings = allItemsParts.Select(i => string.Join(ListSeparator.ToString(), i));

			var formatted = string.Join(EnumerableTupleItemSeparator.ToString(), allItemsStrings);

			return formatted;
		}

		#endregion
		/// <summary>
		/// This is a static readonly array, so it is initialised before any static method runs
		/// despite sitting at the end of the class.
		/// </summary>
		private static readonly char[] TuplePartSeparators = new[] { ListSeparator };
        private const char TuplePartSeparator = ListSeparator;
	}
}
