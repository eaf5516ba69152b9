/*
 * Reads a staging configuration XML document and serves its version string and key/value settings.
 * Parsing is deferred until the first call to GetSettingValue or GetVersion. The results are then
 * cached, and both methods read the cache. Any failure while parsing surfaces as a
 * DataReadException with reason BadFormat, and a lookup of an unknown key fails with reason
 * MissingData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V167
{
    internal sealed class StagingConfigFileReader : IStagingConfigFileReader
    {
        /// <summary>
        /// Only keeps the document. No XML is inspected here, so a malformed document fails on
        /// first use, not at construction.
        /// </summary>
        public StagingConfigFileReader(XDocument document)
        {
            this.document = document;
        }

        /// <summary>
        /// Parses on first use, then looks up the key in the cached map. Keys are compared with the
        /// default case-sensitive string comparer, so "Port" and "port" are different settings.
        /// </summary>
        public string GetSettingValue(string key)
        {
            Initialise();

            if (!settings.ContainsKey(key))
            {
                throw new DataReadException<ReadConfigurationFailureReason>($"Could not find setting '{key}' in the settings configuration.",
                    null,
                    ReadConfigurationFailureReason.MissingData);
            }

            return settings[key];
        }

        /// <summary>
        /// Returns the cached version attribute, which may be an empty string if the attribute
        /// exists but is blank.
        /// </summary>
        public string GetVersion()
        {
            Initialise();
            return version;
        }

        /// <summary>
        /// Parses once and caches the result. The initialised flag is set only after every step
        /// succeeds, so a failed parse leaves no cache, and the next call parses again and throws
        /// again.
        /// </summary>
        private void Initialise()
        {
            if (initialised)
            {
                return;
            }

            try
            {
                // Descendants searches the whole document, so the first configuration element at
                // any depth is used, not necessarily the root.
                var configurationElement = document.Descendants("configuration").FirstOrDefault();
                if (configurationElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the configuration element was not found.",
                        null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                var versionAttribute = configurationElement.Attribute("version");
                if (versionAttribute == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the version attribute was not found.",
                        null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                // An empty attribute is accepted and logged as "<empty>". Only a missing attribute
                // counts as a format error.
                version = configurationElement.Attribute("version").Value;
                Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(version) ? "<empty>" : version);

                // This search also runs over the whole document, not just under the configuration
                // element found above.
                var settingsElement = document.Descendants("settings").FirstOrDefault();

                if (settingsElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the settings element was not found.",
                        null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                // Only direct add children of settings are read, and other child elements are
                // skipped.
                var rawSettings = settingsElement.Elements("add").ToList();

                // If an add element lacks a key or value attribute, the resulting
                // NullReferenceException is wrapped as BadFormat by the general catch. Duplicate
                // keys make ToDictionary throw. For example, two add elements with key "a" fail
                // the whole read, with no last-wins behaviour.
                settings = rawSettings.ToDictionary(setting => setting.Attribute("key").Value,
                    setting => setting.Attribute("value").Value);

                Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", settings.Count());

                // This flag is set last, so the cache is marked ready only after the version and
                // all settings have been read.
                initialised = true;
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Just rethrow the specific original type.
                throw;
            }
            catch (Exception exception)
            {
                // Any other exception, such as the null reference or duplicate key above, is
                // wrapped as BadFormat, with the original kept as the inner exception. The catch
                // before it keeps the exceptions already raised here from being wrapped twice.
                throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file. See the inner exception for details.",
                    exception,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }

        private readonly XDocument document;

        /// <summary>
        /// This stays null until the first successful parse. It is read only after Initialise
        /// returns.
        /// </summary>
        private IDictionary<string, string> settings;

        private string version;

        private bool initialised;
    }
}
