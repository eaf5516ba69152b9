/*
 * Reads a staging XML document lazily. The first call to GetSettingValue or GetVersion runs
 * Initialise, which takes the version attribute of the configuration element and caches the add
 * entries of the settings element as a dictionary. Later calls reuse that cache. Structural
 * problems, including a missing key or value attribute or a duplicate key, are reported as a
 * DataReadException tagged BadFormat.
 */
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V311
{
    [LogEntryExitAspect]
    internal sealed class StagingConfigFileReader : IStagingConfigFileReader
    {
        private readonly XDocument document;
        private IDictionary<string, string> settings;
        private string version;
        /// <summary>
        /// Set to true only after both version and settings have been read. If Initialise fails, it
        /// stays false and the next call parses again.
        /// </summary>
        private bool initialised;

        public StagingConfigFileReader(XDocument document)
        {
            this.document = document;
        }

        public String GetSettingValue(string key)
        {
            Initialise();

            // Lookup uses the default string comparer, so keys are case-sensitive. An absent key
            // raises MissingData rather than BadFormat.
            if(!settings.ContainsKey(key))
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not find setting '" + key + "' in the settings configuration.", null, ReadConfigurationFailureReason.MissingData);
            }

            return settings[key];
        }

        public String GetVersion()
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
                // Descendants searches the whole tree, so the first configuration element at any
                // depth is used, not only the root.
                XElement configuration = document.Descendants("configuration").FirstOrDefault();
                if (configuration == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the configuration element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                XAttribute configurationVersion = configuration.Attribute("version");
                if (configurationVersion == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the version attribute was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                version = configuration.Attribute("version").Value;
                Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(version) ? "<empty>" : version);

                // The settings element is likewise found anywhere in the document and need not sit
                // inside the configuration element checked above.
                XElement settings = document.Descendants("settings").FirstOrDefault();
                if (settings == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the settings element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                List<XElement> settingsElements = settings.Elements("add").ToList();
                // An add element without a key or value attribute throws NullReferenceException
                // here, and a repeated key makes ToDictionary throw ArgumentException. The general
                // catch below wraps both as BadFormat.
                this.settings = settingsElements.ToDictionary(a => a.Attribute("key").Value, a => a.Attribute("value").Value);
                Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", this.settings.Count());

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
    }
}
