/*
 * Reads a parsed staging config document lazily. The first call to GetSettingValue or GetVersion
 * runs Initialise, which extracts the version attribute and the add key/value entries and caches
 * them, and later calls read only the cache. Structural problems are reported as a
 * DataReadException with reason BadFormat, while a request for an absent key gets reason
 * MissingData.
 */
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V29
{
    internal sealed class StagingConfigFileReader : IStagingConfigFileReader
    {
        private readonly XDocument document;

        private IDictionary<string, string> settings;
        private string version;
        /// <summary>
        /// Set to true only at the end of a successful Initialise. A failed parse leaves it false,
        /// so the next call retries the whole parse and throws again.
        /// </summary>
        private bool initialised;

        public StagingConfigFileReader(XDocument document)
        {
            this.document = document;
        }

        public string GetSettingValue(string key)
        {
            this.Initialise();

            // Lookup uses the dictionary's default comparer, so keys are case-sensitive: 'Port'
            // does not find an entry added as 'port'.
            if (!this.settings.ContainsKey(key))
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not find setting '" + key + "' in the settings configuration.", null, ReadConfigurationFailureReason.MissingData);
            }

            return this.settings[key];
        }

        public string GetVersion()
        {
            this.Initialise();
            
            return this.version;
        }

        private void Initialise()
        {
            if (this.initialised) return;

            try
            {
                // Descendants searches the whole document, so the first configuration element in
                // document order is used even if it is not the root.
                var rootElement = this.document.Descendants("configuration").FirstOrDefault();

                if (rootElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the configuration element was not found.",
                        null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                var versionAttribute = rootElement.Attribute("version");

                if (versionAttribute == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the version attribute was not found.",
                        null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                this.version = rootElement.Attribute("version").Value;

                Logger.Verbose("Read staging file version as '{0}'.",
                    string.IsNullOrEmpty(this.version) ? "<empty>" : this.version);

                // This search also covers the whole document, not only the configuration element
                // found above.
                var settingsElement = this.document.Descendants("settings").FirstOrDefault();

                if (settingsElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the settings element was not found.",
                        null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                var settings = settingsElement.Elements("add").ToList();

                // A duplicate key makes ToDictionary throw, and an add element missing its key or
                // value attribute causes a null dereference. The general catch below turns both
                // into BadFormat.
                this.settings = settings.ToDictionary(a => a.Attribute("key").Value, a => a.Attribute("value").Value);

                Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", this.settings.Count());

                this.initialised = true;
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Could not read settings keys from staging config file. See the inner exception for details.",
                    e,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
