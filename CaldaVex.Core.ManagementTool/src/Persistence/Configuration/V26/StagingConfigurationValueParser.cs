/*
 * Splits flat configuration strings either into a list on commas, or into a dictionary by
 * splitting on semicolons and then on commas. Empty segments from the first split are dropped, and
 * nothing is trimmed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V26
{
	internal static class StagingConfigurationValueParser
	{
		private static readonly char[] DictionaryPairSeparator = new char[] { ';' };
		private static readonly char[] DictionaryKeyValueSeparator = new char[] { ',' };
		private static readonly char[] ListSeparator = new char[] { ',' };

		public static IEnumerable<string> ParseAsCollection(string value)
		{
			return value.Split(ListSeparator, StringSplitOptions.RemoveEmptyEntries).ToList();
		}

		public static IDictionary<string, string> ParseAsDictionary(string value)
		{
			var dictionary = new Dictionary<string, string>();
			var pairs = value.Split(DictionaryPairSeparator, StringSplitOptions.RemoveEmptyEntries);
			foreach(var pair in pairs.Select(pair => pair.Split(DictionaryKeyValueSeparator)))
			{
				// Each pair must split into exactly two parts. For example, 'a,b;c,d' gives a→b
				// and c→d, while 'a' or 'a,b,c' throws. 'a,' is accepted and gives an empty value.
				// A repeated key keeps its last value.
				if(pair.Length != 2)
					throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse configuration value '" + value + "' to a dictionary.", failureReason: ReadConfigurationFailureReason.BadFormat);

				// There shouldn't be duplicates because this is deserialised as a dictionary so it can't contain them.
				dictionary[pair[0]] = pair[1];
			}

			return dictionary;
		}
	}
}
