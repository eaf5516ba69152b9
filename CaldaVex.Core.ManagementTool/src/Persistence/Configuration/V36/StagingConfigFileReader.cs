/*
 * Reads a staging XML document lazily. The first call to GetSettingValue or GetVersion runs
 * Initialise. Initialise finds the first configuration element and its version attribute, then
 * loads every add element under the first settings element into a key/value dictionary. Later
 * calls read from those cached fields. Structural problems are reported as DataReadException with
 * reason BadFormat. A well-formed file that lacks a requested key is reported with reason
 * MissingData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V36 {
    /// <summary>
    /// Reads the version and the setting key/value pairs held in a configuration staging document.
    /// </summary>
    internal sealed class StagingConfigFileReader : IStagingConfigFileReader {
        /// <summary>
        /// Initialises a new instance of the <see cref="StagingConfigFileReader"/> class.
        /// </summary>
        /// <param name="document">The staging document to read.</param>
        public StagingConfigFileReader(XDocument document) {
            this.document = document;
        }

        /// <summary>
        /// Gets the value of the setting with the given key.
        /// </summary>
        /// <param name="key">The setting key.</param>
        /// <returns>The setting value.</returns>
        public string GetSettingValue(string key) {
            // Parsing happens on first use, not in the constructor, so format errors in the
            // document surface from this call.
            this.Initialise();

            // The dictionary comes from ToDictionary with the default comparer, so keys match
            // case-sensitively. An absent key is reported as MissingData, which keeps it distinct
            // from a malformed file.
            if(!this.settings.ContainsKey(key)) {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not find setting '" + key + "' in the settings configuration.", null, ReadConfigurationFailureReason.MissingData);
            }

            return this.settings[key];
        }

        /// <summary>
        /// Gets the version of the staging document.
        /// </summary>
        /// <returns>The version.</returns>
        public string GetVersion() {
            this.Initialise();

            return this.version;
        }

        private void Initialise() {
            // After one fully successful parse, every later call reuses the cached version and
            // settings without touching the document again.
            if(this.initialised) {
                return;
            }

            try {
                // Descendants searches the whole tree, so the first configuration element at any
                // depth is used, not only the root; the same holds for settings below.
                XElement configurationElement = this.document.Descendants("configuration").FirstOrDefault();
                if(configurationElement == null) {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the configuration element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                XAttribute versionAttribute = configurationElement.Attribute("version");
                if(versionAttribute == null) {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the version attribute was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                this.version = versionAttribute.Value;
                Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(this.version) ? "<empty>" : this.version);

                XElement settingsElement = this.document.Descendants("settings").FirstOrDefault();
                if(settingsElement == null) {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the settings element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                List<XElement> addElements = settingsElement.Elements("add").ToList();
                // A duplicate key makes ToDictionary throw, and an add element lacking a key or
                // value attribute throws when .Value is read on null. Both exceptions reach the
                // general catch and become BadFormat.
                this.settings = addElements.ToDictionary(element => element.Attribute("key").Value, element => element.Attribute("value").Value);
                Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", this.settings.Count);

                // The flag is set last, so a parse that fails leaves it false and the next call
                // starts again from the beginning.
                this.initialised = true;
            } catch(DataReadException<ReadConfigurationFailureReason>) {
                // Exceptions raised above already carry their reason, so they are rethrown as they
                // are instead of being wrapped a second time.
                throw;
            } catch(Exception exception) {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file. See the inner exception for details.", exception, ReadConfigurationFailureReason.BadFormat);
            }
        }

        #region Fields

        private readonly XDocument document;
        /// <summary>
        /// The settings and version fields stay null until Initialise completes; only Initialise
        /// assigns them.
        /// </summary>
        private IDictionary<string, string> settings;
        private string version;
        private bool initialised;

        #endregion
    }
}
