using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26
{
    /// <summary>
    /// A reader for the App.config file.
    /// </summary>
    internal sealed class AppConfigFileReader : IAppConfigFileReader
    {
        private const string AppSettingsElementName = "appSettings";

        private readonly XDocument document;

        /// <summary>
        /// Stays null until Initialise succeeds; every public member must call Initialise first.
        /// </summary>
        private IDictionary<string, string> appSettings;

        private bool initialised;

        public AppConfigFileReader(XDocument document)
        {
            this.document = document;
        }

        #region Implementation of IAppConfigFileReader

        /// <summary>
        /// Returns the value of a key in the app settings section of the configuration file.
        /// </summary>
        /// <param name="key">The key to find in the app settings section.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="key" /> is <c>null</c>.</exception>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">
        /// Thrown if the reader could not find the app settings key with the specified <paramref name="key" /> (with
        /// <see cref="ReadConfigurationFailureReason.MissingData" />).
        /// </exception>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">
        /// Thrown if the reader could not locate the app settings key/value pairs (with
        /// <see cref="ReadConfigurationFailureReason.BadFormat" />).
        /// </exception>
        public string GetAppSettingValue(string key)
        {
            Initialise();

            if (!appSettings.ContainsKey(key))
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not find setting '" + key + "' in the app settings configuration.", null, ReadConfigurationFailureReason.MissingData);
            }

            return appSettings[key];
        }

        #endregion

        private void Initialise()
        {
            // The settings are parsed once; later calls reuse the cached dictionary.
            if (initialised)
            {
                return;
            }

            try
            {
                // The first appSettings element anywhere in the document is used, whatever its
                // depth.
                var appSettingsElement = document.Descendants(AppSettingsElementName).FirstOrDefault();
                if (appSettingsElement == null)
                {
                    throw new DataReadException<ReadConfigurationFailureReason>("Could not read app settings keys from app config file as the app settings element was not found.", null, ReadConfigurationFailureReason.BadFormat);
                }

                var appSettingsAddElements = appSettingsElement.Elements("add").ToList();
                // An add element with no key or value attribute throws a NullReferenceException,
                // which the catch below does not handle. A duplicate key makes ToDictionary throw
                // ArgumentException, which also passes through.
                appSettings = appSettingsAddElements.ToDictionary(a => a.Attribute("key").Value, a => a.Attribute("value").Value);

                Logger.Verbose("Read and cached '{0}' key/value pairs from the app settings element.", appSettings.Count());

                // Set only after a successful parse, so a failed parse is tried again on the next
                // call.
                initialised = true;
            }
            catch (ArgumentNullException argumentNullException)
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Could not read app settings keys from app config file due to missing configuration. See the inner exception for details.", argumentNullException, ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
