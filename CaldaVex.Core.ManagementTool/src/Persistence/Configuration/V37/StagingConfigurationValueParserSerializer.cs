using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V37
{
	/// <summary>
	/// Responsible for the parsing and serialisation of configuration values from and to string values in the configuration
	/// file.
	/// </summary>
	internal sealed class StagingConfigurationValueParserSerializer
	{
		#region Fields
		#region Static Private
		/// <summary>
		/// The character that will separate dictionary pairs.
		/// </summary>
		private const char DictionaryPairSeparator = ';';
		/// <summary>
		/// The character that will separate a key and a value in a dictionary pair.
		/// </summary>
		private const char DictionaryKeyValueSeparator = ',';
		/// <summary>
		/// The character that will separate items in a list.
		/// </summary>
		private const char ListSeparator = ',';
		#endregion
		#endregion

		#region Methods
		#region Public
		/// <summary>
		/// Parses the given string into a collection.
		/// </summary>
		/// <param name="value">
		/// The value string to convert from.
		/// </param>
		/// <returns>
		/// Returns the parsed collection object.
		/// </returns>
		public static IEnumerable<string> ParseAsCollection(string value)
		{
			// Empty items are dropped and nothing is trimmed. For example "a,,b," gives [a, b], "
			// a" keeps its space, and an empty string gives an empty list.
			return value.Split(StagingConfigurationValueParserSerializer.ListSeparator)
				.Where(pair => pair.Length > 0)
				.ToList();
		}

		/// <summary>
		/// Parses the given string into a dictionary.
		/// </summary>
		/// <param name="value">
		/// The value string to convert from.
		/// </param>
		/// <returns>
		/// Returns the parsed dictionary object.
		/// </returns>
		/// <exception cref="DataReadException{ReadConfigurationFailureReason}">
		/// Thrown if the format of the dictionary was incorrect.
		/// </exception>
		public static IDictionary<string, string> ParseAsDictionary(string value)
		{
			// Later pairs overwrite earlier ones with the same key, so a duplicate never throws.
			Dictionary<string, string> output = new Dictionary<string, string>();

			// Empty pairs are skipped, so the trailing ';' written by SerializeDictionary reads
			// back cleanly. For example "k1,v1;k2,v2;" gives two pairs.
			IEnumerable<string> dictionaryPairs = value.Split(StagingConfigurationValueParserSerializer.DictionaryPairSeparator)
				.Where(pair => pair.Length > 0);

			foreach (string[] keyValuePair in dictionaryPairs.Select(pair => pair.Split(StagingConfigurationValueParserSerializer.DictionaryKeyValueSeparator)))
			{
				// Each pair must split into exactly two parts. "k" alone or "k,v,x" fails, which
				// means a key or value holding a ',' cannot be read. "k," is accepted with an
				// empty value.
				if (keyValuePair.Length != 2)
				{
					throw new DataReadException<ReadConfigurationFailureReason>(
						"Failed to parse configuration value '" + value + "' to a dictionary.",
						null,
						ReadConfigurationFailureReason.BadFormat);
				}

				// With input "a,1;a,2" the result holds a = 2.
				output[keyValuePair[0]] = keyValuePair[1];
			}

			return output;
		}

		/// <summary>
		/// Serializes the given dictionary into a string for the configuration file.
		/// </summary>
		/// <param name="dictionary">
		/// The dictionary to convert into a string representation.
		/// </param>
		/// <returns>
		/// Returns the serialized dictionary.
		/// </returns>
		public static string SerializeDictionary(IDictionary<string, string> dictionary)
		{
			// Every pair is followed by ';'. For example {a:1, b:2} gives "a,1;b,2;", and an empty
			// dictionary gives "". Keys and values are not escaped.
			StringBuilder output = new StringBuilder();

			foreach (KeyValuePair<string, string> pair in dictionary)
			{
				output.Append(pair.Key).Append(StagingConfigurationValueParserSerializer.DictionaryKeyValueSeparator).Append(pair.Value).Append(StagingConfigurationValueParserSerializer.DictionaryPairSeparator);
			}

			return output.ToString();
		}

		/// <summary>
		/// Serializes the given enumerable into a string for the configuration file.
		/// </summary>
		/// <param name="enumerable">
		/// The enumerable to convert into a string representation.
		/// </param>
		/// <returns>
		/// Returns the serialized enumerable.
		/// </returns>
		public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
		{
			// Each item is written with its string form and a null item becomes empty.
			// ParseAsCollection drops empty items and splits any item that holds a ',', so the
			// round trip is lossy in those cases.
			return string.Join(StagingConfigurationValueParserSerializer.ListSeparator.ToString(), enumerable);
		}
		#endregion
		#endregion
	}
}
