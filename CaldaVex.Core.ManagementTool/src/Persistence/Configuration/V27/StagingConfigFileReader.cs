/*
 * Reads a staging configuration XML document lazily. The first call to GetSettingValue or
 * GetVersion reads the version attribute of the first configuration element and every add element
 * under the first settings element into a cached dictionary; later calls only read that cache. Any
 * structural problem is reported as a DataReadException with reason BadFormat, while asking for an
 * absent key gives MissingData. If parsing fails, the initialised flag stays false, so the next
 * call parses again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V27
{
    internal sealed class StagingConfigFileReader : IStagingConfigFileReader
    { 
        #region Fields

        private readonly XDocument document;

        /// <summary>
        /// Filled only by Initialise, and null until it succeeds.
        /// </summary>
        private IDictionary<string, string> settings;
        private string version;
        private bool initialised;

        #endregion
        #region Constructors

        public StagingConfigFileReader(XDocument document)
        {
            this.document = document;
        }

        #endregion
        #region IStagingConfigFileReader Methods

        public string GetSettingValue(string key)
        {
            this.Initialise();

            // Keys are matched exactly, using the default case-sensitive string comparer from
            // ToDictionary.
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

        #endregion
        #region Private Methods

        private void Initialise()
        {
            if (this.initialised)
            {
                return;
            }

            try
            {
                var configurationElement = this.document.Descendants("configuration").FirstOrDefault();
                if (configurationElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the configuration element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                var versionAttribute = configurationElement.Attribute("version");
                if (versionAttribute == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the version attribute was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                this.version = configurationElement.Attribute("version").Value;
                Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(this.version) ? "<empty>" : this.version);

                // The settings element is searched for across the whole document, not just inside
                // the configuration element found above, and only the first match is used.
                var settingsElement = this.document.Descendants("settings").FirstOrDefault();
                if (settingsElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the settings element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                var settingsNodes = settingsElement.Elements("add").ToList();
                // A duplicate key makes ToDictionary throw, and an add element without a key or
                // value attribute throws on Value. Both reach the general catch below and become
                // BadFormat; for example, two add elements with key a fail the whole read.
                this.settings = settingsNodes.ToDictionary(a => a.Attribute("key").Value, a => a.Attribute("value").Value);

                Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", this.settings.Count());
                this.initialised = true;
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Rethrown as is, so the specific BadFormat messages above are not wrapped again
                // by the general handler.
                throw;
            }
            catch (Exception e)
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file. See the inner exception for details.", e, ReadConfigurationFailureReason.BadFormat);
            }
        }

        #endregion
    }
}
