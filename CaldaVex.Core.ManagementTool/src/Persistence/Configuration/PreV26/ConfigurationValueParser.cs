using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26
{
    /// <summary>
    /// Contains methods for 'parsing' configuration values into the correct format.
    /// </summary>
    internal static class ConfigurationValueParser
    {
        private static readonly char[] DictionaryPairSeparator = {';'};
        private static readonly char[] DictionaryKeyValueSeparator = {','};
        private static readonly char[] ListSeparator = {','};

        /// <summary>
        /// Returns the specified configuration value parsed as an <see cref="IEnumerable{String}" />.
        /// </summary>
        /// <param name="value">The value of the configuration parameter to parse.</param>
        /// <returns> The parsed value.</returns>
        public static IEnumerable<string> GetCollection(string value)
        {
            // Empty entries are dropped, so "a,,b," gives ["a", "b"] and an empty string gives an
            // empty list. Items are not trimmed, so "a, b" gives "a" and " b".
            return value.Split(ListSeparator, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// Returns the specified configuration value parsed as an <see cref="IDictionary{String,String}" />.
        /// </summary>
        /// <param name="value">The value of the configuration parameter to parse.</param>
        /// <returns> The parsed value.</returns>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Thrown if <paramref name="value" /> is not in a format parseable to a dictionary </exception>
        public static IDictionary<string, string> GetDictionary(string value)
        {
            var dictionary = new Dictionary<string, string>();

            var split = value.Split(DictionaryPairSeparator, StringSplitOptions.RemoveEmptyEntries);
            // Pairs are split on ';' and key from value on ','; "x,1;y,2" gives {x:1, y:2}.
            foreach (var pair in split.Select(pair => pair.Split(DictionaryKeyValueSeparator)))
            {
                // A pair with no comma or with more than one comma, such as "x" or "x,1,2", fails
                // the whole value.
                if (pair.Length != 2)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse configuration value '" + value + "' to a dictionary.", null, ReadConfigurationFailureReason.BadFormat);
                }
                // Assigned through the indexer, so a repeated key keeps its last value instead of
                // throwing.
                dictionary[pair[0]] = pair[1];
            }

            return dictionary;
        }

        /// <summary>
        /// Returns the specified configuration value parsed as an <see cref="AdaptorType" />.
        /// </summary>
        /// <param name="value">The value of the configuration parameter to parse.</param>
        /// <returns> The parsed value.</returns>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Thrown if <paramref name="value" /> is of an incorrect format or invalid.</exception>
        public static AdaptorType GetAdaptorType(string value)
        {
            // Matching is exact and case-sensitive, unlike GetWebClientView.
            switch (value)
            {
                case "gcc":
                    return AdaptorType.GroupChat;
                case "ma":
                    return AdaptorType.MindAlign;
                default:
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Failed to parse configuration value '" + value + "' to an adaptor type.", null, ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Returns the specified configuration value parsed as an <see cref="WebClientView" />.
        /// </summary>
        /// <param name="value">The value of the configuration parameter to parse.</param>
        /// <returns> The parsed value.</returns>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Thrown if <paramref name="value" /> is of an incorrect format or invalid.</exception>
        public static WebClientView GetWebClientView(string value)
        {
            // Matching ignores case through the invariant culture, so "Classic.HTM" is accepted.
            switch (value.ToLower(CultureInfo.InvariantCulture))
            {
                case "classic.htm":
                    return WebClientView.Classic;
                // "default.htm" and "streams.htm" both map to Streams.
                case "default.htm":
                    return WebClientView.Streams;
                case "streams.htm":
                    return WebClientView.Streams;
                default:
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Failed to parse configuration value '" + value + "' to a web client view.", null, ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Returns the specified configuration value parsed as an <see cref="LoggingLevel" />
        /// </summary>
        /// <param name="value">The value of the configuration parameter to parse.</param>
        /// <returns> The parsed value.</returns>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Thrown if <paramref name="value" /> is of an incorrect format or invalid.</exception>
        public static LoggingLevel GetLoggingLevel(string value)
        {
            // Several older level names share one level: "All" maps to Verbose and "Critical" maps
            // to Error. Matching is case-sensitive.
            switch (value)
            {
                case "All":
                case "Verbose":
                    return LoggingLevel.Verbose;
                case "Information":
                    return LoggingLevel.Info;
                case "Warning":
                    return LoggingLevel.Warning;
                case "Critical":
                case "Error":
                    return LoggingLevel.Error;
                default:
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Failed to parse configuration value '" + value + "' to a valid logging level.", null, ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
