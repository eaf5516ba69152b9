/*
 * Reads the version and the key/value settings from an XML document that has already been loaded.
 * The constructor does no parsing; the first call to GetSettingValue or GetVersion runs
 * Initialise, which caches both, and later calls reuse the cache. Every parsing failure surfaces
 * as a DataReadException with reason BadFormat, while a lookup of an absent key fails with
 * MissingData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V172
{
    /// <summary>
    /// Reader for an XML file containing staging settings.
    /// </summary>
    internal sealed class StagingConfigFileReader : IStagingConfigFileReader
    {
        #region Fields

        private readonly XDocument document;
        private IDictionary<string, string> settings;
        private string version;

        // Ensures lazy initialisation will only occur once.
        private bool initialised;

        #endregion Fields

        #region Constructors

        public StagingConfigFileReader(XDocument document)
        {
            this.document = document;
        }

        #endregion Constructors

        #region Methods

        public string GetSettingValue(string key)
        {
            Initialise();

            // Keys use the dictionary's default comparer, so lookups are case-sensitive:
            // key="Port" does not answer "port". A null key makes ContainsKey throw
            // ArgumentNullException, which is not wrapped.
            if (!settings.ContainsKey(key))
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not find setting '" + key + "' in the settings configuration.", null, ReadConfigurationFailureReason.MissingData);
            }

            return settings[key];
        }

        public string GetVersion()
        {
            Initialise();
            return version;
        }

        private void Initialise()
        {
            if (initialised)
            {
                return;
            }

            try
            {
                // Descendants searches the whole tree for an element without a namespace, so the
                // first "configuration" element at any depth is used, and an element in a
                // namespace is not found.
                var configurationElement = document.Descendants("configuration").FirstOrDefault();
                if (configurationElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the configuration element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                var versionAttribute = configurationElement.Attribute("version");
                if (versionAttribute == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the version attribute was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                version = configurationElement.Attribute("version").Value;
                Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(version) ? "<empty>" : version);

                // The settings element is also searched from the document root, not inside the
                // configuration element.
                var settingsElement = document.Descendants("settings").FirstOrDefault();
                if (settingsElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the settings element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                var settingsKeyValueElements = settingsElement.Elements("add").ToList();
                // Each add element needs both a key and a value attribute; a missing one causes a
                // NullReferenceException, and a repeated key makes ToDictionary throw
                // ArgumentException. Both are wrapped as BadFormat below.
                settings = settingsKeyValueElements.ToDictionary(a => a.Attribute("key").Value, a => a.Attribute("value").Value);
                Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", settings.Count());

                // This flag is set only after every step succeeds, so after a failure each later
                // call parses again and throws again rather than returning partial data.
                initialised = true;
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Errors raised above already carry their reason, so they pass through unchanged
                // instead of being rewrapped by the general handler.
                throw;
            }
            catch (Exception ex)
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file. See the inner exception for details.", ex, ReadConfigurationFailureReason.BadFormat);
            }
        }

        #endregion Methods
    }
}
