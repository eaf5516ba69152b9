/*
 * Reads a staging configuration from an already loaded XML document: the version attribute of the
 * first configuration element, and a key-to-value map built from the add elements of the first
 * settings element. Both public methods call Initialise, which parses once and caches the results
 * for later calls. Missing structure is reported as a DataReadException with BadFormat, and an
 * unknown key as MissingData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V213
{
    internal sealed class StagingConfigFileReader : IStagingConfigFileReader
    {
        private const string ConfigurationName = "configuration";
        private const string VersionName = "version";
        private const string SettingsName = "settings";
        private const string AddName = "add";
        private const string KeyName = "key";
        private const string ValueName = "value";

        private readonly XDocument document;
        /// <summary>
        /// settings and version stay null until Initialise completes. initialised is set only at
        /// the end of a successful read, so a failed read is tried again on the next call.
        /// </summary>
        private IDictionary<string, string> settings;
        private string version;
        private bool initialised;

        public StagingConfigFileReader(XDocument document)
        {
            this.document = document;
        }

        public string GetSettingValue(string key)
        {
            this.Initialise();

            // Lookup uses the default string comparer, so keys are case-sensitive. With <add
            // key="Port" value="8080"/>, "Port" returns "8080" and "port" throws MissingData.
            if (!this.settings.ContainsKey(key))
            {
                throw new DataReadException<ReadConfigurationFailureReason>(
                    $"Could not find setting '{key}' in the settings configuration.", null, ReadConfigurationFailureReason.MissingData);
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
                // Descendants searches the whole document, so configuration and settings are each
                // the first match in document order at any depth, and settings need not sit inside
                // configuration.
                var configuration = this.document.Descendants(ConfigurationName).FirstOrDefault();
                if (configuration == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the configuration element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                var version = configuration.Attribute(VersionName);
                if (version == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the version attribute was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                this.version = configuration.Attribute(VersionName).Value;
                // An empty version attribute is accepted and returned as an empty string, and only
                // the log line shows it as <empty>.
                Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(this.version) ? "<empty>" : this.version);

                var settings = this.document.Descendants(SettingsName).FirstOrDefault();
                if (settings == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the settings element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                List<XElement> rows = settings.Elements(AddName).ToList();
                // A duplicate key makes ToDictionary throw ArgumentException, and an add element
                // missing its key or value attribute throws NullReferenceException. The catch
                // below does not catch either one, so both reach the caller unwrapped.
                this.settings = rows.ToDictionary(a => a.Attribute(KeyName).Value, a => a.Attribute(ValueName).Value);
                Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", this.settings.Count());
                initialised = true;
            }
            catch (ArgumentNullException e)
            {
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Could not read settings keys from staging config file. See the inner exception for details.", e, ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
