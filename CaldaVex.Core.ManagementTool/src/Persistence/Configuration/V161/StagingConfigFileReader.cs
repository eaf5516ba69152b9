namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V161
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Logging;

    /// <summary>
    /// Implements the <see cref="IStagingConfigFileReader"/> interface to read a <see cref="XDocument"/> 
    /// as a staging configuration file.
    /// </summary>
    /// <remarks>
    /// Settings within the staging configuration are stored in the format shown in
    /// the sample below:
    /// 
    /// <configuration version="1.2.0">
    ///   <settings>
    ///     <add key="Influx.Redirect.Enabled" value="false" />
    ///     <add key="Influx.Redirect.RedirectAddress" value="" />
    ///     <add key="Influx.Redirect.RedirectSource" value="[*hasvoicemail=false]" />
    ///   </settings>
    /// </configuration>
    /// </remarks>
    internal sealed class StagingConfigFileReader : IStagingConfigFileReader
    {
        /// <summary>
        /// The version attribute of the configuration element.
        /// </summary>
        private const string VersionAttribute = "version";

        /// <summary>
        /// The add element within the settings element.
        /// </summary>
        private const string AddElement = "add";

        /// <summary>
        /// The configuration element.
        /// </summary>
        private const string ConfigurationElement = "configuration";

        /// <summary>
        /// The settings element.
        /// </summary>
        private const string SettingsElement = "settings";

        /// <summary>
        /// The XML contents of the staging configuration file.
        /// </summary>
        private readonly XDocument document;

        /// <summary>
        /// An in-memory cache of the settings key/value pairs in the settings element.
        /// </summary>
        private IDictionary<string, string> settings;

        /// <summary>
        /// The version of the staging config file, which is in the format "X.X.X".
        /// </summary>
        private string version;

        /// <summary>
        /// Whether the settings cache has been built by the private initialise method.
        /// </summary>
        private bool initialised;

        /// <summary>
        /// Initialises a new instance of the <see cref="StagingConfigFileReader"/> class.
        /// </summary>
        /// <param name="document">
        /// The document to initialise the instance with.
        /// </param>
        public StagingConfigFileReader(XDocument document)
        {
            // The document is only stored here. All reading and validation waits until the first
            // call to GetSettingValue or GetVersion, so a malformed file fails there and not at
            // construction.
            this.document = document;
        }

        /// <summary>
        /// Gets the value of the setting with the given key.
        /// </summary>
        /// <param name="key">
        /// The key of the setting to retrieve.
        /// </param>
        /// <returns>
        /// The value of the setting.
        /// </returns>
        public string GetSettingValue(string key)
        {
            // This builds the cache on first use. It may throw a BadFormat DataReadException for a
            // malformed document even when the caller only wanted one key.
            this.Initialise();

            // Keys match exactly and case-sensitively. A missing key is reported as MissingData,
            // which is separate from the BadFormat failures raised while parsing.
            if (!this.settings.ContainsKey(key))
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not find setting '" + key + "' in the settings configuration.", null, ReadConfigurationFailureReason.MissingData);
            }

            return this.settings[key];
        }

        /// <summary>
        /// Gets the version of the staging config file.
        /// </summary>
        /// <returns>
        /// The version of the staging config file, which is in the format "X.X.X".
        /// </returns>
        public string GetVersion()
        {
            this.Initialise();
            return this.version;
        }

        /// <summary>
        /// Initialises the class if it has not already been initialised.
        /// </summary>
        private void Initialise()
        {
            // The flag is set only after every step succeeds. After a failure, the next call
            // parses again and throws again, and no partly built cache is used. Nothing here
            // locks, so two threads could both run the first initialisation.
            if (this.initialised)
            {
                return;
            }

            try
            {
                // Initialising the XElements sets and caches the version variable.
                XElement configuration = this.document.Descendants(ConfigurationElement).FirstOrDefault();

                // The first "configuration" element found anywhere in the document is used, not
                // only the root element.
                if (configuration == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the configuration element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                XAttribute versionAttribute = configuration.Attribute(VersionAttribute);
                if (versionAttribute == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the version attribute was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                // An attribute that is present but empty is accepted as an empty version. It is
                // not checked against the "X.X.X" form.
                this.version = configuration.Attribute(VersionAttribute).Value;

                Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(this.version) ? "<empty>" : this.version);

                // Now, initialise the setting elements in the settings element, as we don't 
                // want to repeat this on each call to GetSettingValue.
                XElement settings = this.document.Descendants(SettingsElement).FirstOrDefault();

                if (settings == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the settings element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                // Only direct "add" children of the settings element are read. Other elements
                // under it are ignored.
                List<XElement> elements = settings.Elements(AddElement).ToList();

                // ToDictionary throws on a duplicate key, and an add element without a "key" or
                // "value" attribute causes a NullReferenceException. Both are turned into
                // BadFormat by the catch-all below. An empty settings element gives an empty
                // cache.
                this.settings = elements.ToDictionary<XElement, string, string>(a => a.Attribute("key").Value, a => a.Attribute("value").Value);

                Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", this.settings.Count());

                this.initialised = true;
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Failures already classified above are rethrown unchanged so they are not wrapped
                // a second time.
                throw;
            }
            catch (Exception e)
            {
                // Any other failure while reading is reported as BadFormat, with the original
                // exception kept as the inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file. See the inner exception for details.", e, ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
