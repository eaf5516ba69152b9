/*
 * Reads a staging configuration XML document lazily. The first call to GetSettingValue or
 * GetVersion reads the version attribute of the first configuration element and caches every add
 * entry of the first settings element in a dictionary. Later calls answer from that cache.
 * Structural or parsing failures surface as DataReadException with reason BadFormat, and asking
 * for an absent key fails with reason MissingData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V30
{
    internal sealed class StagingConfigFileReader : IStagingConfigFileReader
    {
        public StagingConfigFileReader(XDocument document)
        {
            this.document = document;
        }

        public string GetSettingValue(string key)
        {
            Initialise();

            // Lookups use the dictionary's default case-sensitive comparer, so "Port" and "port"
            // are different keys. A null key makes ContainsKey throw ArgumentNullException, which
            // is not wrapped.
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
            // initialised becomes true only after every step succeeds. A failed parse leaves it
            // false, so the next call parses again and fails again.
            if (initialised)
            {
                return;
            }

            try
            {
                // Descendants searches the whole tree, so the first configuration element in
                // document order is used wherever it is nested.
                var configuration = document.Descendants("configuration").FirstOrDefault();

                if (configuration == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the configuration element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                var versionAttribute = configuration.Attribute("version");

                if (versionAttribute == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the version attribute was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                version = configuration.Attribute("version").Value;
                Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(version) ? "<empty>" : version);

                // The settings element is also searched from the document root, not from inside
                // the configuration element found above.
                var settingElement = document.Descendants("settings").FirstOrDefault();

                if (settingElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the settings element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                var keyValueElements = settingElement.Elements("add").ToList();

                // An add element without a key or value attribute throws NullReferenceException,
                // and a repeated key makes ToDictionary throw ArgumentException; the general
                // handler below wraps both as BadFormat. A settings element with no add children
                // yields an empty dictionary.
                settings = keyValueElements.ToDictionary(a => a.Attribute("key").Value, a => a.Attribute("value").Value);
                Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", settings.Count());

                initialised = true;
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file. See the inner exception for details.", e, ReadConfigurationFailureReason.BadFormat);
            }
        }

        private readonly XDocument document;
        private IDictionary<string, string> settings;
        private string version;
        private bool initialised;
    }
}
