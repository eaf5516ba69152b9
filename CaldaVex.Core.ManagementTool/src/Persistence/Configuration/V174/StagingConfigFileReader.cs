/*
 * Reads a staging XML document lazily. The first call to GetSettingValue or GetVersion runs
 * Initialise, which caches the version attribute of the configuration element and the key/value
 * pairs of the add children under the settings element. Later calls read only the cache. Any
 * failure during loading surfaces as a DataReadException with reason BadFormat, while a key
 * missing from the cache gives MissingData.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V174
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using System.Xml.Linq;

    internal sealed class StagingConfigFileReader : IStagingConfigFileReader
    {
        private readonly XDocument document;
        private IDictionary<string, string> settings;
        private string version;
        /// <summary>
        /// This flag is set only at the end of a successful load, so a failed load is retried on
        /// the next call.
        /// </summary>
        private bool initialised;

        public StagingConfigFileReader(XDocument document)
        {
            this.document = document;
        }

        public string GetSettingValue(string key)
        {
            this.Initialise();
            // Keys are compared case-sensitively, because ToDictionary uses the default string
            // comparer. With key="A" stored, asking for "a" throws MissingData.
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

        private void Initialise()
        {
            if (this.initialised)
            {
                return;
            }

            try
            {
                // The whole tree is searched and the first match is taken, so the element need not
                // be the root. The name has no XML namespace, so an element in a namespace is not
                // found.
                var configurationNode = this.document.Descendants("configuration").FirstOrDefault();
                if (configurationNode == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the configuration element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                var configVersion = configurationNode.Attribute("version");
                if (configVersion == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the version attribute was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                this.version = configurationNode.Attribute("version").Value;
                // An empty version attribute is accepted and logged as <empty>; only a missing
                // attribute fails.
                Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(this.version) ? "<empty>" : this.version);

                // This search also starts from the document rather than the configuration element,
                // so the first settings element anywhere is used.
                var settingsNode = this.document.Descendants("settings").FirstOrDefault();
                if (settingsNode == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the settings element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                // Only direct add children count; other child elements are ignored.
                var settingsCollection = settingsNode.Elements("add").ToList();
                // An add element without a key or value attribute throws NullReferenceException,
                // and a repeated key makes ToDictionary throw ArgumentException. Both are wrapped
                // as BadFormat below.
                this.settings = settingsCollection.ToDictionary(a => a.Attribute("key").Value, a => a.Attribute("value").Value);
                Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", this.settings.Count());

                this.initialised = true;
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // This exception is rethrown unchanged so the message and reason set above are not
                // replaced by the generic wrapper.
                throw;
            }
            catch (Exception e)
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file. See the inner exception for details.", e, ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
