/*
 * Reads a parsed staging file lazily. The first call to GetSettingValue or GetVersion runs
 * Initialise, which takes the version attribute from the first configuration element and caches
 * every add key/value pair from the first settings element in a dictionary. Later calls reuse that
 * cache. Every failure surfaces as a DataReadException with a ReadConfigurationFailureReason:
 * BadFormat for structural problems and MissingData for an unknown key. There is no locking around
 * the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V164
{
    internal sealed class StagingConfigFileReader : IStagingConfigFileReader
    {
        private readonly XDocument document;
        private IDictionary<string, string> settings;
        private string version;
        /// <summary>
        /// This is set only at the very end of a successful Initialise. After a failure the fields
        /// stay incomplete, and the next public call retries the whole parse.
        /// </summary>
        private bool initialised;

        public StagingConfigFileReader(XDocument document)
        {
            this.document = document;
        }

        public string GetSettingValue(string key)
        {
            Initialise();

            // The lookup uses the default Dictionary comparer, so keys are case-sensitive. Asking
            // for "Port" will not find an entry stored under "port".
            if (!settings.ContainsKey(key))
            {
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Could not find setting '" + key + "' in the settings configuration.", null, ReadConfigurationFailureReason.MissingData);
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
            if (this.initialised)
            {
                return;
            }

            try
            {
                // Descendants searches the whole tree in document order, so the configuration
                // element need not be the root. Only the first match is used.
                var configurationElement = document.Descendants("configuration").FirstOrDefault();
                if (configurationElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the configuration element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                var versionAttribute = configurationElement.Attribute("version");
                if (versionAttribute == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the version attribute was not found.",
                        null, ReadConfigurationFailureReason.BadFormat);
                }
                // An attribute that is present but empty yields an empty version string. That is
                // accepted, and the log shows it as <empty>.
                this.version = configurationElement.Attribute("version").Value;
                Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(this.version) ? "<empty>" : this.version);

                // This is searched from the document, not from inside configurationElement, so the
                // first settings element anywhere in the file is used.
                var settingsElement = document.Descendants("settings").FirstOrDefault();
                if (settingsElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the settings element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                var addElements = settingsElement.Elements("add").ToList();
                // An add element with no key or value attribute throws a NullReferenceException,
                // and a duplicated key makes ToDictionary throw an ArgumentException. The general
                // catch below turns both into BadFormat.
                this.settings = addElements.ToDictionary(
                    a => a.Attribute("key").Value,
                    a => a.Attribute("value").Value);

                Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", this.settings.Count());

                this.initialised = true;
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Could not read settings keys from staging config file. See the inner exception for details.",
                    e, ReadConfigurationFailureReason.BadFormat);
            }
        }


    }
}
