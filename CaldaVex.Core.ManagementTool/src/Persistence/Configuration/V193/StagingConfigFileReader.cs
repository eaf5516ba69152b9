/*
 * Reads a staging configuration XML document on demand: the first "configuration" element must
 * carry a "version" attribute, and the first "settings" element supplies key/value pairs from its
 * direct "add" children. Parsing runs once, on the first public call, and caches the version and a
 * settings dictionary; later calls read only the cache. Every format problem, including XML
 * exceptions from missing attributes or duplicate keys, surfaces as DataReadException with reason
 * BadFormat, while asking for an absent key gives reason MissingData. GetAdvancedSettings derives
 * a second dictionary from the cached settings, keeping only keys that start with "advanced:".
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V193
{
    internal sealed class StagingConfigFileReader : IStagingConfigFileReader
    {
        /// <summary>
        /// The parsed XML is held by reference; nothing is read from it until the first public
        /// call.
        /// </summary>
        private readonly XDocument document;

        /// <summary>
        /// Filled by Initialize; these stay null or default until it has completed once.
        /// </summary>
        private IDictionary<string, string> settings;
        private string version;
        /// <summary>
        /// Set only after a full successful parse, so a failed attempt leaves it false and the next
        /// call tries the whole parse again.
        /// </summary>
        private bool initialized;

        public StagingConfigFileReader(XDocument document)
        {
            this.document = document;
        }

        /// <summary>
        /// Returns the raw string for an exact, case-sensitive key match, because the cache uses
        /// the default string comparer.
        /// </summary>
        public string GetSettingValue(string key)
        {
            Initialize();

            // This check sits outside Initialize's try block, so the MissingData reason reaches
            // the caller unchanged instead of becoming BadFormat.
            if (!settings.ContainsKey(key))
            {
                throw new DataReadException<ReadConfigurationFailureReason>(
                    $"Could not find setting '{key}' in the settings configuration.",
                    failureReason: ReadConfigurationFailureReason.MissingData);
            }

            return settings[key];
        }

        public string GetVersion()
        {
            Initialize();

            return version;
        }

        /// <summary>
        /// Builds a new dictionary on each call, so callers may change it without touching the
        /// cache. Example: keys "advanced:Timeout"=30 and "LogLevel"=2 yield only Timeout=30.
        /// </summary>
        public IDictionary<string, string> GetAdvancedSettings()
        {
            Initialize();

            Dictionary<string, string> advancedSettings = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> kvp in settings)
            {
                // An ordinal comparison means "Advanced:x" or " advanced:x" does not match; the
                // prefix must be exact lowercase.
                if (!kvp.Key.StartsWith("advanced:", System.StringComparison.Ordinal))
                {
                    continue;
                }

                // Stripped keys stay unique because the source keys were unique and all share the
                // same prefix; a key of just "advanced:" maps to an empty key.
                advancedSettings.Add(kvp.Key.Substring("advanced:".Length), kvp.Value);
            }

            return advancedSettings;
        }

        /// <summary>
        /// Loads and caches the version and settings on first use; every public method calls it
        /// first, so none needs a separate setup call.
        /// </summary>
        private void Initialize()
        {
            if (this.initialized)
            {
                return;
            }

            try
            {
                // Descendants searches the whole tree in document order, so the first
                // "configuration" element anywhere is used, not necessarily the root.
                XElement configurationElement
                    = document.Descendants("configuration")
                        .FirstOrDefault();

                if (configurationElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the configuration element was not found.",
                        failureReason: ReadConfigurationFailureReason.BadFormat);
                }

                XAttribute versionAttribute = configurationElement.Attribute("version");
                if (versionAttribute == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the version attribute was not found.",
                        failureReason: ReadConfigurationFailureReason.BadFormat);
                }

                // An empty attribute value is accepted; only a missing attribute fails.
                this.version = configurationElement.Attribute("version").Value;
                Logger.Verbose(
                    "Read staging file version as '{0}'.",
                    string.IsNullOrEmpty(this.version) ? "<empty>" : version);

                // This search also covers the whole document, so a "settings" element outside the
                // configuration element is still found.
                XElement settingsElement
                    = document.Descendants("settings").FirstOrDefault();

                if (settingsElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the settings element was not found.",
                        failureReason: ReadConfigurationFailureReason.BadFormat);
                }

                // Only direct "add" children are read; nested or differently named elements are
                // ignored, and zero entries give an empty cache.
                var addElements = settingsElement.Elements("add").ToList();
                // An "add" without a key or value attribute throws NullReferenceException, and a
                // repeated key makes ToDictionary throw ArgumentException; the general catch below
                // turns both into BadFormat.
                this.settings =
                    addElements.ToDictionary(
                        a => a.Attribute("key").Value,
                        a => a.Attribute("value").Value);

                Logger.Verbose(
                    "Read and cached '{0}' key/value pairs from the settings element.",
                    this.settings.Count());

                this.initialized = true;
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                throw;
            }
            catch (System.Exception exception)
            {
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Could not read settings keys from staging config file. See the inner exception for details.",
                    exception,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
