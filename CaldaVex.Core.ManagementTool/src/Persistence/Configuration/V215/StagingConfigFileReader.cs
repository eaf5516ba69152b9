/*
 * Reads a staging configuration XML document lazily: the first call to GetSettingValue or
 * GetVersion runs Initialise, which takes the version attribute from the first configuration
 * element and caches every add element under the first settings element as a key/value dictionary.
 * Later calls reuse that cache. Read failures surface as a DataReadException, with BadFormat for
 * structural problems and MissingData for an unknown key.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V215
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Common;
    using Common.Data;
    using Common.Logging;

    /// <summary>
    /// Exposes methods to allow a client to read from an existing staging configuration file.
    /// </summary>
    internal sealed class StagingConfigFileReader : IStagingConfigFileReader
    {
        private readonly XDocument document;
        private IDictionary<string, string> settings;
        private string version;
        /// <summary>
        /// Set only at the end of a successful Initialise, so a failed read leaves it false and the
        /// next call parses the document again.
        /// </summary>
        private bool initialised;

        public StagingConfigFileReader(XDocument document)
        {
            this.document = document;
        }

        public string GetSettingValue(string key)
        {
            this.Initialise();
            // Lookup is case-sensitive because the dictionary uses the default string comparer; an
            // absent key is reported as MissingData rather than BadFormat.
            if (!this.settings.ContainsKey(key))
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not find setting '{0}' in the settings configuration.".FormatInvariant(key), null, ReadConfigurationFailureReason.MissingData);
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
            if (this.initialised)
            {
                return;
            }

            try
            {
                // Descendants searches the whole document, so the first configuration element at
                // any depth is taken; the settings element is likewise searched from the document
                // root, not only inside this element.
                XElement configurationNode = this.document.Descendants("configuration").FirstOrDefault();
                if (configurationNode == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the configuration element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                XAttribute versionAttribute = configurationNode.Attribute("version");
                if (versionAttribute == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the version attribute was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                this.version = configurationNode.Attribute("version").Value;
                Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(this.version) ? "<empty>" : this.version);

                XElement settingsNode = this.document.Descendants("settings").FirstOrDefault();
                if (settingsNode == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the settings element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                List<XElement> settingKeys = settingsNode.Elements("add").ToList();

                // A duplicate key makes ToDictionary throw, and an add element without a key or
                // value attribute causes a null dereference; both reach the general catch and
                // become BadFormat.
                this.settings = settingKeys.ToDictionary<XElement, string, string>(a => a.Attribute("key").Value, a => a.Attribute("value").Value);
                Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", this.settings.Count());

                this.initialised = true;
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Rethrown unchanged so the specific message and reason from the checks above are
                // not wrapped again as a generic BadFormat.
                throw;
            }
            catch (Exception exception)
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file. See the inner exception for details.", exception, ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
