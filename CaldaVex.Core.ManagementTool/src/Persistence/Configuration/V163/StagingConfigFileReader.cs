using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V163
{
    /// <summary>
    /// Version 16.3 staging configuration file reader.
    /// </summary>
    internal sealed class StagingConfigFileReader : IStagingConfigFileReader
    {
        /// <summary>
        /// Version 16.3 (i.e. <see cref="ConfigurationVersion"/>.VersionV163) configuration XML document.
        /// </summary>
        private readonly XDocument document;

        /// <summary>
        /// Dictionary containing configuration settings in the format [name of setting, value of setting].
        /// </summary>
        private IDictionary<string, string> settings;

        /// <summary>
        /// Configuration version as a string e.g. '6.3.0.4'.
        /// </summary>
        private string version;

        /// <summary>
        /// Flag indicating whether we have already executed the initialise method and cached the values from the XML file e.g. version and settings.
        /// </summary>
        private bool initialised;

        /// <summary>
        /// Initialises a new instance of the <see cref="StagingConfigFileReader"/> class.
        /// </summary>
        /// <param name="document">Version 16.3 (i.e. <see cref="ConfigurationVersion"/>.VersionV163) configuration XML document.</param>
        public StagingConfigFileReader(XDocument document)
        {
            // The document is only stored here; nothing is read from it until the first call to
            // GetVersion or GetSettingValue.
            this.document = document;
        }

        /// <summary>
        /// Reads the version from the XML document.
        /// </summary>
        /// <returns>String representation of the version number of the staging file.</returns>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Thrown when <see cref="ReadConfigurationFailureReason"/>.BadFormat if the configuration file version is not found.</exception>
        public string GetVersion()
        {
            // Initialise runs on every call but returns at once after the first success, so the
            // version is read from the document only once.
            this.Initialise();
            return this.version;
        }

        /// <summary>
        /// Reads the value from the setting in the /configuration/settings element with the name that matches the <paramref name="key"/>.
        /// </summary>
        /// <param name="key">The name/key of the element to read e.g. LoggingLevel</param>
        /// <returns>The value of the element with the name that matches the key from the configuration element. For example, if the LogLevel value is 'Verbose' in the XML, the value returned will be 'Verbose'.</returns>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Thrown if the setting named <paramref name="key"/> is not found in the configuration file.</exception>
        public string GetSettingValue(string key)
        {
            // Any read failure surfaces here as a DataReadException, even when the caller only
            // asked for a setting.
            Initialise();

            // Keys are matched with the default ordinal, case-sensitive comparison of
            // ToDictionary, so 'loglevel' does not find 'LogLevel'.
            if (!this.settings.ContainsKey(key))
            {
                // A missing key is reported as MissingData, unlike structural problems in
                // Initialise, which are reported as BadFormat.
                throw new DataReadException<ReadConfigurationFailureReason>($"Could not find setting '{key}' in the settings configuration.", null, ReadConfigurationFailureReason.MissingData);
            }

            return this.settings[key];
        }

        /// <summary>
        /// Initialises the class and caches the version number and settings.
        /// </summary>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Thrown when <see cref="ReadConfigurationFailureReason"/>.BadFormat if something is wrong with the XML document that means it can not be read.</exception>
        private void Initialise()
        {
            // The flag is set only at the end of a successful pass, so a failed pass is retried in
            // full on the next call.
            if (this.initialised)
            {
                return;
            }

            try
            {
                // Descendants searches the whole tree, so the first configuration element at any
                // depth is used, not only the root.
                XElement configurationElement = this.document.Descendants("configuration").FirstOrDefault();

                if (configurationElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the configuration element was not found.",
                        null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                // A present but empty version attribute is accepted; only a missing attribute is
                // treated as bad format.
                var versionAttribute = configurationElement.Attribute("version");

                if (versionAttribute == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the version attribute was not found.",
                        null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                this.version = configurationElement.Attribute("version").Value;

                // An empty version is logged as '<empty>' so the log line does not end in blank
                // quotes.
                Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(this.version) ? "<empty>" : this.version);

                // The settings element is searched from the document root, not from inside the
                // configuration element, so the first settings element anywhere is used.
                XElement settingsElement = this.document.Descendants("settings").FirstOrDefault();

                if (settingsElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the settings element was not found.",
                        null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                var settingElements = settingsElement.Elements("add").ToList();

                // An add element without a key or value attribute raises a NullReferenceException,
                // and a repeated key raises an ArgumentException; both are wrapped below as
                // BadFormat.
                this.settings = settingElements.ToDictionary(a => a.Attribute("key").Value, a => a.Attribute("value").Value);

                Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", this.settings.Count());

                // This is set last so that the version and settings are cached together or not at
                // all.
                this.initialised = true;
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Exceptions raised on purpose above are rethrown as they are, so their messages
                // and failure reasons are not wrapped a second time.
                throw;
            }
            catch (Exception exception)
            {
                // Any other failure, such as a missing attribute, is turned into BadFormat, with
                // the original exception kept as the inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Could not read settings keys from staging config file. See the inner exception for details.",
                    exception,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
