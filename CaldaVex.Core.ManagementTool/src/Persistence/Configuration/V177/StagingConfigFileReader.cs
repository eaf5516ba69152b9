/*
 * Reads a staging configuration XML document into a cached version string and a key-to-value map,
 * and answers lookups from that cache. Both public methods call Initialise first, which parses the
 * document on the first successful call and sets a flag so later calls reuse the cache. Every
 * parse failure surfaces as a DataReadException with reason BadFormat, and a lookup for an absent
 * key raises one with reason MissingData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V177
{
    /// <summary>
    /// Reader for collecting keys/values from the staging config file
    /// </summary>
    internal sealed class StagingConfigFileReader : IStagingConfigFileReader
    {
        #region Fields

        /// <summary>
        /// The document is held until first use; nothing is read from it in the constructor.
        /// </summary>
        private readonly XDocument document;

        private IDictionary<string, string> settings;
        private string version;

        /// <summary>
        /// This flag is set only after both the version and the settings are read, so a failed
        /// parse is attempted again on the next call.
        /// </summary>
        private bool initialised;

        #endregion

        #region Constructors

        public StagingConfigFileReader(XDocument document)
        {
            this.document = document;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Queries the configuration file returning the value of the configuration 
        /// setting matching the given key.
        /// </summary>
        /// <param name="key">The settings element key</param>
        /// <returns>The string value of the configuration setting.</returns>
        public string GetSettingValue(string key)
        {
            Initialise();

            // Keys are compared with the default case-sensitive ordinal comparer, so "Port" does
            // not match "port". A null key makes ContainsKey throw ArgumentNullException, which is
            // not wrapped.
            if (!settings.ContainsKey(key)) throw new DataReadException<ReadConfigurationFailureReason>(String.Format(
                "Could not find setting '{0}' in the settings configuration.", key), null, ReadConfigurationFailureReason.MissingData);
            return settings[key];
        }

        /// <summary>
        /// Queries the configuration file returning the version of the configuration file.
        /// </summary>
        /// <returns>The string value of the configuration files version.</returns>
        public string GetVersion()
        {
            Initialise();

            return version;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Initialises the specified xDocument.
        /// </summary>
        private void Initialise()
        {
            if (initialised) return;

            try
            {
                // This takes the first configuration element anywhere in the document, not only
                // the root.
                var configurationElement = document.Descendants("configuration").FirstOrDefault();
                if (configurationElement == null) throw new DataReadException<ReadConfigurationFailureReason>(
                    "Could not read settings keys from staging config file as the configuration element was not found.", null, ReadConfigurationFailureReason.BadFormat);

                var versionAttribute = configurationElement.Attribute("version");
                if (versionAttribute == null) throw new DataReadException<ReadConfigurationFailureReason>(
                    "Could not read settings keys from staging config file as the version attribute was not found.", null, ReadConfigurationFailureReason.BadFormat);

                // An empty version attribute is accepted and logged as "<empty>"; only a missing
                // attribute fails.
                version = configurationElement.Attribute("version").Value;
                Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(version) ? "<empty>" : version);

                // The settings element is also searched across the whole document, so it need not
                // sit inside the configuration element.
                var settingsElement = document.Descendants("settings").FirstOrDefault();
                if (settingsElement == null) throw new DataReadException<ReadConfigurationFailureReason>(
                    "Could not read settings keys from staging config file as the settings element was not found.", null, ReadConfigurationFailureReason.BadFormat);

                var addElements = settingsElement.Elements("add").ToList();
                // Example: two add elements with key "a" make ToDictionary throw
                // ArgumentException, and an add element missing its key or value attribute causes
                // a NullReferenceException; the general catch turns both into BadFormat. Add
                // elements that are not direct children of settings are ignored.
                settings = addElements.ToDictionary(a => a.Attribute("key").Value,
                                                    a => a.Attribute("value").Value);
                Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", settings.Count());

                initialised = true;
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // This rethrows the reader's own exceptions unchanged, so their specific messages
                // and reasons are not wrapped by the catch below.
                throw;
            }
            catch (Exception e)
            {
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Could not read settings keys from staging config file. See the inner exception for details.", e, ReadConfigurationFailureReason.BadFormat);
            }
        }

        #endregion
    }
}
