/*
 * Reads a staging configuration XML document lazily. The first call to GetSettingValue or
 * GetVersion parses it, caching the version attribute of the first configuration element and the
 * key/value pairs from the add elements under the first settings element. Later calls reuse that
 * cache. Failures surface as DataReadException with BadFormat, or with MissingData for an unknown
 * key. A failed parse leaves the reader uninitialised, so the next call tries again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V162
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

            // The dictionary uses the default case-sensitive string comparer, so "Port" and "port"
            // are different keys.
            if (!settings.ContainsKey(key))
            {
                throw new DataReadException<ReadConfigurationFailureReason>($"Could not find setting '{key}' in the settings configuration.", null, ReadConfigurationFailureReason.MissingData);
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
                // Descendants searches the whole tree, so the first configuration element is used
                // even if it is nested deeper.
                var configurationSectionElement = document.Descendants("configuration").FirstOrDefault();

                if (configurationSectionElement is null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the configuration element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                var versionAttribute = configurationSectionElement.Attribute("version");
                // An empty version attribute passes this check. Only a missing attribute is
                // rejected, and an empty value is logged as <empty>.
                if (versionAttribute is null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the version attribute was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                version = configurationSectionElement.Attribute("version").Value;
                Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(version) ? "<empty>" : version);

                // The settings element is searched from the document root, not inside the
                // configuration element, so it need not be a child of that element.
                var settingsElement = document.Descendants("settings").FirstOrDefault();

                if (settingsElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the settings element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                var addElements = settingsElement.Elements("add").ToList();
                // An add element without a key or value attribute causes a NullReferenceException,
                // and a repeated key makes ToDictionary throw ArgumentException. Both are wrapped
                // below as BadFormat. Example: add key="a" value="1" gives settings["a"] = "1".
                settings = addElements.ToDictionary(a => a.Attribute("key").Value, a => a.Attribute("value").Value);
                Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", settings.Count());

                // This is set only after every step succeeds, so any exception leaves the reader
                // to reparse on the next call.
                initialised = true;
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // This reader's own exceptions are rethrown unchanged, so their message and reason
                // are not wrapped again by the general handler below.
                throw;
            }
            catch (Exception exception)
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file. See the inner exception for details.", exception, ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
