/*
 * Reads settings from a staging configuration XML document on first use and caches them. Both
 * public methods call Initialise first. Initialise finds the configuration element and reads its
 * version attribute, then turns each add element under the settings element into a key/value
 * entry. Parse problems surface as a DataReadException tagged BadFormat, and a lookup of an absent
 * key as one tagged MissingData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39
{
    internal sealed class StagingConfigFileReader : IStagingConfigFileReader
    {
        #region Fields

        private readonly XDocument document;
        /// <summary>
        /// Null until Initialise completes; after that it is filled once and only read.
        /// </summary>
        private IDictionary<String, String> settings;
        private String version;
        /// <summary>
        /// Set only at the end of a successful Initialise, so a failed parse leaves it false and
        /// the next call parses the document again.
        /// </summary>
        private Boolean initialised;

        #endregion

        #region Construction

        public StagingConfigFileReader(XDocument document)
        {
            this.document = document;
        }

        #endregion

        #region Implementation of IStagingConfigFileReader

        public String GetSettingValue(string key)
        {
            Initialise();
            // Keys compare case-sensitively with ToDictionary's default string comparer, so 'Port'
            // and 'port' are different settings.
            if (!settings.ContainsKey(key))
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not find setting '" + key + "' in the settings configuration.", null, ReadConfigurationFailureReason.MissingData);
            }
            return settings[key];
        }

        public String GetVersion()
        {
            Initialise();
            return version;
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// Initialises the reader. This is lazy and only reads the document once.
        /// </summary>
        private void Initialise()
        {
            if (initialised)
            {
                return;
            }
            try
            {
                // Descendants searches the whole document, so the first configuration element in
                // document order is used even if it is not the root.
                XElement configurationElement = document.Descendants("configuration").FirstOrDefault();
                if (configurationElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the configuration element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }
                XAttribute versionAttribute = configurationElement.Attribute("version");
                if (versionAttribute == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the version attribute was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }
                version = configurationElement.Attribute("version").Value;
                Logger.Verbose("Read staging file version as '{0}'.", String.IsNullOrEmpty(version) ? "<empty>" : version);
                // The settings element is also searched from the document root rather than from
                // the configuration element, so it need not be nested inside it.
                XElement settingsElement = document.Descendants("settings").FirstOrDefault();
                if (settingsElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the settings element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }
                List<XElement> settingsKeys = settingsElement.Elements("add").ToList();
                // A duplicate key makes ToDictionary throw, and an add element missing its key or
                // value attribute throws on Value. The general catch turns both into BadFormat, so
                // for example two add elements with key 'a' fail the whole read. A settings
                // element with no add children yields an empty dictionary.
                settings = settingsKeys.ToDictionary(a => a.Attribute(("key")).Value, a => a.Attribute(("value")).Value);
                Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", settings.Count());
                initialised = true;
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Rethrown unchanged so that failures raised above keep their own message and
                // reason instead of being wrapped again by the general handler.
                throw;
            }
            catch (Exception ex)
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file. See the inner exception for details.", ex, ReadConfigurationFailureReason.BadFormat);
            }
        }

        #endregion
    }
}
