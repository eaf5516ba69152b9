/*
 * Reads a staging configuration XML document lazily. The first call to GetSettingValue or
 * GetVersion runs Initialise, which reads the configuration element's version attribute and turns
 * each add element under the first settings element into a cached key/value pair. A flag stops
 * later calls from parsing again. Failures surface as DataReadException: MissingData for an
 * unknown key and BadFormat for a malformed document.
 */
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V173
{
    internal sealed class StagingConfigFileReader : IStagingConfigFileReader
    {
        #region Constructors

        public StagingConfigFileReader(XDocument document)
        {
            this.document = document;
        }

        #endregion

        private readonly XDocument document;
        /// <summary>
        /// Null until Initialise succeeds. The dictionary uses the default string comparer, so keys
        /// are case-sensitive and 'Port' and 'port' are different settings.
        /// </summary>
        private IDictionary<string, string> settings;
        private string version;
        //we only ever want to initialise once, so that the version and settings are basically 'read only'
        private bool initialised;

        #region IStagingConfigFileReader Implementation

        public string GetSettingValue(string key)
        {
            Initialise();

            // An absent key raises MissingData rather than returning null or an empty string.
            if(!settings.ContainsKey(key))
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not find setting '"+key+"' in the settings configuration.", null, ReadConfigurationFailureReason.MissingData);
            }

            return settings[key];
        }

        public string GetVersion()
        {
            Initialise();

            return version;
        }

        #endregion

        #region Private Methods
        private void Initialise()
        {
            // initialised is set only at the end of a successful run. If parsing throws, the next
            // call starts again from scratch and fails the same way for the same document.
            if (initialised)
            {
                return;
            }

            try
            {
                // Descendants searches the whole tree in document order, so the first element
                // named configuration is used even if it is not the root.
                var configurationElement = this.document.Descendants("configuration").FirstOrDefault();
                if (configurationElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the configuration element was not found.",
                        null, ReadConfigurationFailureReason.BadFormat);
                }

                var versionAttribute = configurationElement.Attribute("version");
                if (versionAttribute == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the version attribute was not found.",
                        null, ReadConfigurationFailureReason.BadFormat);
                }

                version = configurationElement.Attribute("version").Value;
                Logger.Verbose("Read staging file version as '{0}'.",
                    string.IsNullOrEmpty(this.version) ? "<empty>" : this.version);

                // This search is also document-wide and does not look inside configurationElement.
                var settingsKeys = this.document.Descendants("settings").FirstOrDefault();

                if (settingsKeys == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the settings element was not found.",
                        null, ReadConfigurationFailureReason.BadFormat);
                }

                var settingsKeyElements = settingsKeys.Elements("add").ToList();
                // Each add element must carry key and value attributes. A missing one causes a
                // NullReferenceException, and a repeated key makes ToDictionary throw
                // ArgumentException. Both reach the general catch and become BadFormat, so two
                // copies of <add key="a" value="1"/> fail the whole read.
                this.settings =
                    settingsKeyElements.ToDictionary(a => a.Attribute("key").Value, a => a.Attribute("value").Value);
                Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.",
                    this.settings.Count());

                this.initialised = true;
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Rethrown unchanged so the specific messages above are not wrapped in the generic
                // one below.
                throw;
            }
            catch (Exception x)
            {
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Could not read settings keys from staging config file. See the inner exception for details.", x,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }
        #endregion
    }
}
