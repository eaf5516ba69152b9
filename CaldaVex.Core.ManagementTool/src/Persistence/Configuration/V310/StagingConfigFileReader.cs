using System;
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V310
{
    using System.Collections.Generic;

    /// <summary>
    /// Concrete implementation of a config file reader that can read keys that use the ".NET" configuration format -
    ///     <br/>
    ///     <code>
    ///         <![CDATA[
    ///   <configuration version="1">
    ///       <!--- Various Sections -->
    ///       <settings>
    ///          <add key="key x" value="value x" />
    ///          <add key="key y" value="value y" />
    ///       </settings>
    ///       <!--- Rest Of Document -->
    ///   </configuration>
    /// ]]>
    ///     </code>
    /// </summary>
    internal sealed class StagingConfigFileReader : IStagingConfigFileReader
    {
        /// <summary>
        /// Parsed once, on first use, and never re-read, so later changes to this document are not
        /// seen by an existing reader.
        /// </summary>
        private readonly XDocument document;

        /// <summary>
        /// Null until the first successful Initialise call; every public member calls Initialise
        /// before reading it.
        /// </summary>
        private IDictionary<string, string> settings;
        private string version;
        /// <summary>
        /// Set only after every step succeeds, so a failed read is retried in full on the next call
        /// rather than leaving half-filled state.
        /// </summary>
        private bool initialised;

        /// <summary>
        /// Initializes a new instance of the <see cref="StagingConfigFileReader"/> class.
        /// </summary>
        /// <param name="document">Document to parse.</param>
        public StagingConfigFileReader(XDocument document)
        {
            this.document = document;
        }

        /// <summary>
        /// Gets the value of the setting.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>Value of the setting.</returns>
        public string GetSettingValue(string key)
        {
            this.Initialise();

            // A missing key throws rather than returning null, so callers can tell an absent
            // setting from one whose value is an empty string.
            if (!this.settings.ContainsKey(key))
            {
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Could not find setting '{0}' in the settings configuration.".FormatWith(key),
                    null,
                    ReadConfigurationFailureReason.MissingData);
            }

            return this.settings[key];
        }

        /// <summary>
        /// Gets the staging version.
        /// </summary>
        /// <returns>The version as a string</returns>
        public string GetVersion()
        {
            this.Initialise();

            return this.version;
        }

        /// <summary>
        /// Reads the document into a Dictionary (for easier retrieval).
        /// </summary>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Document could not be read in Dictionary format.</exception>
        private void Initialise()
        {
            if (this.initialised)
            {
                return;
            }

            try
            {
                // Descendants searches the whole tree, so the first "configuration" element at any
                // depth is used, not only the root.
                var rootElement = this.document.Descendants("configuration")
                    .FirstOrDefault();

                if (rootElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the configuration element was not found.",
                        null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                // An attribute that is present but empty is accepted; only its absence is a format
                // error.
                if (rootElement.Attribute("version") == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the version attribute was not found.",
                        null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                this.version = rootElement.Attribute("version").Value;
                Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(this.version) ? "<empty>" : this.version);

                // Looked up from the document, not from the configuration element, so a "settings"
                // element outside it would still be found.
                var settingsElement = this.document.Descendants("settings")
                    .FirstOrDefault();

                if (settingsElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>(
                        "Could not read settings keys from staging config file as the settings element was not found.",
                        null,
                        ReadConfigurationFailureReason.BadFormat);
                }

                var addElements = settingsElement.Elements("add")
                    .ToList();

                // A duplicate key makes ToDictionary throw ArgumentException, and an add element
                // without a key or value attribute throws NullReferenceException; both are wrapped
                // as BadFormat by the catch below. Key comparison is case-sensitive.
                this.settings = addElements.ToDictionary(a => a.Attribute("key").Value, a => a.Attribute("value").Value);

                Logger.Verbose(
                    "Read and cached '{0}' key/value pairs from the settings element.",
                    this.settings.Count());

                this.initialised = true;
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Could not read settings keys from staging config file. See the inner exception for details.",
                    ex,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
