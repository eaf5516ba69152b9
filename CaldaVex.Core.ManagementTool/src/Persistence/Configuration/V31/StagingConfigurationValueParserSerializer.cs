/*
 * Converts staging setting strings to and from lists and dictionaries: lists are comma-separated,
 * and dictionaries are semicolon-separated pairs of a comma-separated key and value. Nothing is
 * escaped or trimmed, so keys and values must not contain ',' or ';'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V31
{
	internal static class StagingConfigurationValueParserSerializer
	{
		public static IEnumerable<string> ParseAsCollection(string value)
		{
			// Empty entries are dropped, e.g. "a,,b" gives ["a", "b"]; a null value throws
			// NullReferenceException.
			return value.Split(ListSeparator, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
		}

		public static IDictionary<string, string> ParseAsDictionary(string value)
		{
			var dictionary = new Dictionary<string, string>();
			var splitPairs = value.Split(DictionaryPairSeparator, StringSplitOptions.RemoveEmptyEntries).Select(delegate(string pair)
			{
				return pair.Split(DictionaryKeyValueSeparator);
			});
			foreach (string[] keyAndValue in splitPairs)
			{
				// Each pair must split into exactly two parts: "x,1;y,2;" gives {x:1, y:2}, while
				// "x,1,2" throws; a repeated key keeps its last value.
				if (keyAndValue.Length != 2)
				{
					throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse configuration value '" + value + "' to a dictionary.", null, ReadConfigurationFailureReason.BadFormat);
				}
				dictionary[keyAndValue[0]] = keyAndValue[1];
			}
			return dictionary;
		}

		public static string SerializeDictionary(IDictionary<string, string> dictionary)
		{
			var stringBuilder = new StringBuilder();
			foreach (KeyValuePair<string, string> keyValuePair in dictionary)
			{
				// Every pair ends with ';', e.g. "x,1;y,2;"; ParseAsDictionary drops the trailing
				// empty entry, so the two round-trip.
				stringBuilder.Append(keyValuePair.Key).Append(DictionaryKeyValueSeparator).Append(keyValuePair.Value).Append(DictionaryPairSeparator);
			}
			return stringBuilder.ToString();
		}

		public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
		{
			char value = ListSeparator.Single<char>();
			return string.Join(value.ToString(), enumerable);
		}

		private static readonly char[] DictionaryPairSeparator = new char[]
		{
			';'
		};

		private static readonly char[] DictionaryKeyValueSeparator = new char[]
		{
			','
		};

		private static readonly char[] ListSeparator = new char[]
		{
			','
		};
	}
}
