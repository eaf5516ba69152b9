/*
 * Turns parts of a host configuration model into flat strings for appSettings values. Dictionaries
 * become "key,value;" runs, sequences become comma lists, and tuple collections become
 * comma-joined parts separated by semicolons. The other methods map model enums and flags to fixed
 * strings. They throw ArgumentNullException for null input and ArgumentException for values with
 * no mapping. Every member is static and shares only read-only separator and lookup tables, so
 * calls can come in any order.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model;

    /// <summary>
    /// Serializer that serializes a host configuration object model into strings suitable for values in appSettings.
    /// </summary>
    internal sealed class HostConfigurationSerializer
    {
        /// <summary>
        /// Written after every pair, including the last, so non-empty dictionary output always ends
        /// with ';'.
        /// </summary>
        private static readonly char[] DictionaryPairSeparator = { ';' };

        private static readonly char[] DictionaryKeyValueSeparator = { ',' };

        private static readonly char[] ListSeparator = { ',' };

        /// <summary>
        /// Lookup table for ConvertModuleToString; a Module value missing here cannot be
        /// serialized.
        /// </summary>
        private static readonly IDictionary<Module, string> ModuleToModuleString = 
            new Dictionary<Module, string>
            {
                { Module.MobileChat, "mobilechat" }, { Module.PrivateApi, "privateapi" }, { Module.FoundationApi, "foundationapi" }
            };

        /// <summary>
        /// Tuple collections use ';' between items and ',' between parts, the same characters as
        /// the dictionary format.
        /// </summary>
        private const char EnumerableTupleItemSeparator = ';';

        private const char TuplePartSeparator = ',';

        public static string SerializeDictionary(IDictionary<string, string> dictionary)
        {
            var builder = new StringBuilder();
            // Pairs with a null, empty or whitespace-only key or value are dropped silently; e.g.
            // {"a":"1","b":" "} gives "a,1;", and an empty dictionary gives "".
            foreach (var pair in dictionary.Where(kv => !string.IsNullOrWhiteSpace(kv.Key) && !string.IsNullOrWhiteSpace(kv.Value)))
            {
                // StringBuilder.Append(char[]) writes the array's characters, so each pair becomes
                // key, ',', value, ';'.
                builder.Append(pair.Key).Append(DictionaryKeyValueSeparator).Append(pair.Value).Append(DictionaryPairSeparator);
            }

            var serialized = builder.ToString();
            return serialized;
        }

        public static string SerializeEnumerable<T>(IEnumerable<T> enumerable)
        {
            // Single() takes the one separator character; elements are joined by their ToString
            // text with no trailing separator, so [1, 2, 3] gives "1,2,3" and an empty sequence
            // gives "".
            var serialized = string.Join(new string(ListSeparator.Single(), 1), enumerable);
            return serialized;
        }

        public static string SerializeTupleCollection<T>(IEnumerable<T> items, Func<T, string[]> flattenFunc)
        {
            // flattenFunc splits each item into its parts; e.g. items flattened to {"a","b"} and
            // {"c"} end up as "a,b;c".
            var flattened = items.Select(flattenFunc);
            var strings = flattened.Select(i => string.Join(new string(TuplePartSeparator, 1), i));
            var serialized = string.Join(new string(EnumerableTupleItemSeparator, 1), strings);
            return serialized;
        }

        public static string ConvertModuleToString(Module module)
        {
            if (ModuleToModuleString.ContainsKey(module))
            {
                return ModuleToModuleString[module];
            }

            throw new ArgumentException(string.Format("Cannot generate module string for unknown module '{0}'.", module));
        }

        public static string ConvertLogLevelToString(LoggingLevel? loggingLevel)
        {
            if (loggingLevel == null)
            {
                throw new ArgumentNullException("loggingLevel", "Cannot generate log level string for null logging level.");
            }

            // Info maps to "Information" rather than its own name; the other levels keep their
            // names.
            switch (loggingLevel)
            {
                case LoggingLevel.Verbose:
                    return "Verbose";
                case LoggingLevel.Info:
                    return "Information";
                case LoggingLevel.Warning:
                    return "Warning";
                case LoggingLevel.Error:
                    return "Error";
            }

            throw new ArgumentException(string.Format("Cannot generate logging level string for unknown logging level '{0}'.", loggingLevel));
        }

        public static string GetWcfSecurityModeString(bool? securityEnabled, bool requireCredential)
        {
            if (securityEnabled == null)
            {
                throw new ArgumentNullException("securityEnabled", "Cannot generate WCF security mode string for null security enabled value.");
            }

            // An enabled flag always yields "Transport" and ignores requireCredential; only when
            // disabled does requireCredential choose between "TransportCredentialOnly" and "None".
            if (!securityEnabled.Value)
            {
                return requireCredential ? "TransportCredentialOnly" : "None";
            }

            return "Transport";
        }

        public static string GetWcfClientCredentialTypeString(FoundationApiAuthenticationMethod? foundationApiAuthenticationMethod)
        {
            if (foundationApiAuthenticationMethod == null)
            {
                throw new ArgumentNullException("foundationApiAuthenticationMethod", "Cannot generate WCF client credential type string for null Foundation API authentication method value.");
            }

            switch (foundationApiAuthenticationMethod)
            {
                case FoundationApiAuthenticationMethod.Windows:
                    return "Windows";
                case FoundationApiAuthenticationMethod.Ntlm:
                    return "Ntlm";
                // Manual authentication maps to WCF's "None" client credential type.
                case FoundationApiAuthenticationMethod.Manual:
                    return "None";
            }

            throw new ArgumentException(string.Format("Cannot generate WCF client credential type string for unknown authentication method '{0}'.", foundationApiAuthenticationMethod));
        }
    }
}
