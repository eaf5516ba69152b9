/*
 * Reads a staging configuration XML document lazily. The first call to either public method parses
 * the version attribute and the settings key/value pairs into fields, and later calls answer from
 * that cache. Structural faults raise DataReadException with BadFormat, thrown directly or
 * wrapping the underlying exception, and an absent key raises MissingData. Because initialised is
 * set only after every step succeeds, a failed parse leaves no cache, and the next call parses
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V171
{
    internal sealed class StagingConfigFileReader : IStagingConfigFileReader
    {
        private readonly XDocument document;

        private IDictionary<string, string> settings;
        private string version;

        private bool initialised;

        public StagingConfigFileReader(XDocument document)
        {
            this.document = document;
        }

        public string GetSettingValue(string key)
        {
            Initialise();

            // Keys match case-sensitively because the dictionary uses the default string comparer.
            // A document with no add elements yields an empty cache, so every lookup then throws
            // MissingData.
            if (!settings.ContainsKey(key))
            {
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Could not find setting '" + key + "' in the settings configuration.",
                    null,
                    ReadConfigurationFailureReason.MissingData);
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
                return;

            try
            {
                // Descendants searches the whole tree, so the first configuration element in
                // document order is used even if it is nested.
                XElement configurationElement = document.Descendants("configuration").FirstOrDefault();
                if (configurationElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the configuration element was not found.",
                        null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                XAttribute versionAttribute = configurationElement.Attribute("version");
                if (versionAttribute == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the version attribute was not found.",
                        null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                version = configurationElement.Attribute("version").Value;
                Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(version) ? "<empty>" : version);

                // The settings element is searched across the whole document, not only under the
                // configuration element found above.
                XElement settingsElement = document.Descendants("settings").FirstOrDefault();
                if (settingsElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the settings element was not found.",
                        null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                List<XElement> addElements = settingsElement.Elements("add").ToList();
                // ToDictionary throws ArgumentException on a duplicate key and
                // NullReferenceException when an add element lacks a key or value attribute. The
                // general catch below turns both into BadFormat; for example, two add elements
                // with key "a" fail the whole read.
                settings = addElements.ToDictionary(a => a.Attribute("key").Value, a => a.Attribute("value").Value);

                Logger.Verbose(
                    "Read and cached '{0}' key/value pairs from the settings element.",
                    settings.Count());

                initialised = true;
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // The exception is rethrown unchanged, so a BadFormat raised above keeps its own
                // message and is not wrapped again by the next catch.
                throw;
            }
            catch (Exception e)
            {
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Could not read settings keys from staging config file. See the inner exception for details.",
                    e,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
