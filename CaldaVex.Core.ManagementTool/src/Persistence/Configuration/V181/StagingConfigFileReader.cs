/*
 * Reads a staging configuration XML document lazily. The first call to either public method reads
 * the version attribute from the first configuration element and the add entries from the first
 * settings element into a key/value cache, and later calls reuse it. The initialised flag is set
 * only at the end of a successful pass, so a failed parse is tried again on the next call. Every
 * parse failure surfaces as a DataReadException tagged BadFormat, and a lookup of an absent key
 * surfaces as one tagged MissingData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V181
{
    /// <summary>
    /// Used to read settings from a staging configuration file.
    /// </summary>
    internal sealed class StagingConfigFileReader : IStagingConfigFileReader
    {
        /// <summary>
        /// The document is kept so that Initialise can parse it on first use rather than in the
        /// constructor.
        /// </summary>
        private readonly XDocument document;
        /// <summary>
        /// The settings cache is null until Initialise succeeds; each public method calls
        /// Initialise first and stops if it throws, so the cache is never read while null.
        /// </summary>
        private IDictionary<string, string> settings;
        private string version;
        private bool initialised;

        /// <summary>
        /// Initialises a new instance of the <see cref="StagingConfigFileReader"/> class for a specific XML document that
        /// holds the settings.
        /// </summary>
        /// <param name="document">The XML document containing serialised configuration settings.</param>
        public StagingConfigFileReader(XDocument document)
        {
            this.document = document;
        }

        /// <inheritdoc />
        public string GetSettingValue(string key)
        {
            this.Initialise();

            // The cache uses the default string comparer, so keys are case-sensitive and 'Port'
            // and 'port' are different settings.
            if (!this.settings.ContainsKey(key))
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not find setting '" + key + "' in the settings configuration.", null, ReadConfigurationFailureReason.MissingData);
            }

            return this.settings[key];
        }

        /// <inheritdoc />
        public string GetVersion()
        {
            this.Initialise();
            return this.version;
        }

        /// <summary>
        /// If the settings have not already been read from the document, this initialises the
        /// settings and version variables.
        /// </summary>
        private void Initialise()
        {
            if (this.initialised)
            {
                return;
            }

            try
            {
                // Descendants searches the whole tree, so the configuration element need not be
                // the root; if there are several, only the first in document order is used.
                XElement configurationElement = this.document.Descendants("configuration").FirstOrDefault();
                if (configurationElement == null)
                {
                    const string Message = "Could not read settings keys from staging config file as the configuration element was not found.";
                    throw new DataReadException<ReadConfigurationFailureReason>(Message, null, ReadConfigurationFailureReason.BadFormat);
                }

                XAttribute versionAttribute = configurationElement.Attribute("version");
                if (versionAttribute == null)
                {
                    const string Message = "Could not read settings keys from staging config file as the version attribute was not found.";
                    throw new DataReadException<ReadConfigurationFailureReason>(Message, null, ReadConfigurationFailureReason.BadFormat);
                }

                // An attribute that is present but empty passes the null check above, so the
                // version can be an empty string.
                this.version = configurationElement.Attribute("version").Value;
                Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(this.version) ? "<empty>" : this.version);

                // The settings element is searched in the whole document, not inside
                // configurationElement, so one placed outside configuration is also accepted.
                XElement settingsElement = this.document.Descendants("settings").FirstOrDefault();
                if (settingsElement == null)
                {
                    const string Message = "Could not read settings keys from staging config file as the settings element was not found.";
                    throw new DataReadException<ReadConfigurationFailureReason>(Message, null, ReadConfigurationFailureReason.BadFormat);
                }

                // Only direct add children count, and any other child elements are ignored.
                List<XElement> settingElements = settingsElement.Elements("add").ToList();
                // An add element missing its key or value attribute causes Value to be read on
                // null and throw, and a repeated key makes ToDictionary throw; both errors reach
                // the general catch below and become BadFormat.
                this.settings = settingElements.ToDictionary(
                                                a => a.Attribute("key").Value,
                                                a => a.Attribute("value").Value);

                Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", this.settings.Count());
                this.initialised = true;
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Rethrown unchanged so the specific messages above are not wrapped again by the
                // general handler.
                throw;
            }
            catch (Exception ex)
            {
                const string Message = "Could not read settings keys from staging config file. See the inner exception for details.";
                // Any other exception is kept as the inner exception, so the underlying cause
                // stays visible to the caller.
                throw new DataReadException<ReadConfigurationFailureReason>(Message, ex, ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
