/*
 * Reads settings lazily from a loaded staging configuration XML document. The first call to
 * GetSettingValue or GetVersion runs Initialise, which reads the version attribute, then caches
 * every add element's key and value in a dictionary. Later calls reuse that cache. If parsing
 * fails, the flag stays unset and the next call parses again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V214
{
    internal sealed class StagingConfigFileReader: IStagingConfigFileReader
    {
        private readonly XDocument document;
        private IDictionary<string, string> settings;
        private string version;
        /// <summary>
        /// Set only after the whole parse succeeds, so the public methods never return settings or
        /// a version from a half-finished parse.
        /// </summary>
        private bool initialised;

        public StagingConfigFileReader(XDocument document)
        {
            this.document = document;
        }

        public string GetSettingValue(string key)
        {
            Initialise();

            // The lookup uses the dictionary's default string comparer, so keys match
            // case-sensitively. A missing key yields MissingData rather than BadFormat.
            if (!settings.ContainsKey(key))
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not find setting '" + key + "' in the settings configuration.", null, ReadConfigurationFailureReason.MissingData);
            }

            return settings[key];
        }

        public string GetVersion()
        {
            Initialise();
            return version;
        }

        private void Initialise()
        {
            if (initialised)
            {
                return;
            }

            try
            {
                // Descendants searches the whole tree, so the first configuration element in
                // document order is used, wherever it is nested.
                XElement configurationContainer = document.Descendants("configuration").FirstOrDefault();
                if (configurationContainer == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the configuration element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                XAttribute versionAttribute = configurationContainer.Attribute("version");
                if (versionAttribute == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the version attribute was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                // An empty version attribute is accepted; it is logged as <empty> but returned as
                // an empty string.
                version = configurationContainer.Attribute("version").Value;
                Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(version) ? "<empty>" : version);

                // The settings element is also searched for across the whole document, not only
                // inside the configuration element found above.
                XElement configSection = document.Descendants("settings").FirstOrDefault();
                if (configSection == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the settings element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                List<XElement> addElements = configSection.Elements("add").ToList();
                // Each add element must have both key and value attributes, and keys must be
                // distinct because ToDictionary rejects a repeated key. For example, two add
                // elements with key a stop the parse.
                settings = addElements.ToDictionary(a => a.Attribute("key").Value, a => a.Attribute("value").Value);

                Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", settings.Count());
                initialised = true;
            }
            catch (ArgumentNullException e)
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file. See the inner exception for details.", e, ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
