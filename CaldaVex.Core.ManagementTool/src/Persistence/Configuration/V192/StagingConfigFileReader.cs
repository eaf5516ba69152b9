/*
 * Reads the version attribute and the key/value settings of an XML staging configuration document
 * once, on first use, and serves them from memory afterwards. Both public methods call Initialise
 * first. Initialise finds the configuration element and its version, then the settings element and
 * its add children, and caches the results. Every failure surfaces as a DataReadException:
 * BadFormat for structural problems and MissingData for an unknown key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V192
{
    /// <summary>
    /// Reads the staging configuration file, and returns the version and settings within it.
    /// </summary>
    internal sealed class StagingConfigFileReader : IStagingConfigFileReader
    {
        private readonly XDocument document;

        /// <summary>
        /// Null until Initialise succeeds. The null-forgiving operators in the public methods
        /// depend on Initialise running before them.
        /// </summary>
        private IDictionary<string, string>? settings;

        private string? version;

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
            // The lookup is case-sensitive and exact, because ToDictionary uses the default string
            // comparer.
            if (!this.settings!.ContainsKey(key))
            {
                throw new DataReadException<ReadConfigurationFailureReason>($"Could not find setting '{key}' in the settings configuration.",
                    null, ReadConfigurationFailureReason.MissingData);
            }

            return this.settings[key];
        }

        public string GetVersion()
        {
            this.Initialise();
            // Never null here, because a missing version attribute makes Initialise throw before
            // this line runs.
            return this.version!;
        }

        /// <summary>
        /// Initialises this staging file reader, including reading the staging file version and settings from the file
        /// passed to this instance via dependency injection.
        /// </summary>
        private void Initialise()
        {
            if (this.initialised)
            {
                return;
            }

            try
            {
                // Descendants searches the whole tree, so the first configuration element at any
                // depth is used, not only the root.
                var configurationElement = this.document.Descendants("configuration").FirstOrDefault();
                if (configurationElement is null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the configuration element was not found.", null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                var versionAttribute = configurationElement.Attribute("version");
                if (versionAttribute is null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the version attribute was not found.", null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                this.version = configurationElement.Attribute("version")!.Value;
                // An empty attribute gives an empty version string, which is logged as <empty> so
                // the log line never shows a blank.
                Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(this.version) ? "<empty>" : this.version);

                // Also searched across the whole document, not only under the configuration
                // element found above.
                var settingsElement = this.document.Descendants("settings").FirstOrDefault();
                if (settingsElement is null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the settings element was not found.", null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                // Only direct add children count; any other element names under settings are
                // ignored.
                var settingXmlElements = settingsElement.Elements("add").ToList();
                // An add element without a key or value attribute throws NullReferenceException,
                // and a repeated key throws ArgumentException. The general handler below wraps
                // both as BadFormat. For example, two add elements with key="A" fail the whole
                // read.
                this.settings = settingXmlElements.ToDictionary(a => a.Attribute("key")!.Value, a => a.Attribute("value")!.Value);

                Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", this.settings!.Count());
                this.initialised = true;
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Rethrown unchanged so that the specific messages above are not wrapped a second
                // time by the general handler.
                throw;
            }
            catch (Exception exception)
            {
                // Any other exception becomes BadFormat, with the original kept as the inner
                // exception.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Could not read settings keys from staging config file. See the inner exception for details.", exception,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
