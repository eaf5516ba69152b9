/*
 * Parses a loaded staging configuration document on first use and caches its version and settings.
 * Both public methods call Initialise, which takes the version attribute of the first
 * configuration element and the key and value attributes of each add child of the first settings
 * element. Every parse failure surfaces as a DataReadException with BadFormat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V214;
using System.Xml.Linq;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V31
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
			// Keys match case-sensitively under the default string comparer, so 'Port' does not
			// find 'port'; this check is outside the try, so a null key's exception is not
			// wrapped.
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
			// initialised is set only after all parsing succeeds, so a failed attempt is retried
			// in full on the next call.
			if (initialised)
			{
				return;
			}
			try
			{
				// Descendants matches at any depth by unqualified name, so neither configuration
				// nor settings needs to be the root or nested in the other, but elements in an XML
				// namespace are not found.
				XElement configurationElement = (from a in document.Descendants("configuration")
					select a).FirstOrDefault<XElement>();
				if (configurationElement == null)
				{
					throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the configuration element was not found.", null, ReadConfigurationFailureReason.BadFormat);
				}
				XAttribute versionAttribute = configurationElement.Attribute("version");
				if (versionAttribute == null)
				{
					throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the version attribute was not found.", null, ReadConfigurationFailureReason.BadFormat);
				}
				version = configurationElement.Attribute("version").Value;
				Logger.Verbose("Read staging file version as '{0}'.", new object[]
				{
					string.IsNullOrEmpty(version) ? "<empty>" : version
				});
				XElement settingsElement = (from a in document.Descendants("settings")
					select a).FirstOrDefault<XElement>();
				if (settingsElement == null)
				{
					throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the settings element was not found.", null, ReadConfigurationFailureReason.BadFormat);
				}
				var list = settingsElement.Elements("add").ToList<XElement>();
				// An add element missing a key or value attribute throws NullReferenceException,
				// and a repeated key throws ArgumentException; the catch below turns both into
				// BadFormat. No add elements gives an empty dictionary.
				settings = list.ToDictionary((XElement a) => a.Attribute("key").Value, (XElement a) => a.Attribute("value").Value);
				Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", new object[]
				{
					this.settings.Count<KeyValuePair<string, string>>()
				});
				this.initialised = true;
			}
			catch (DataReadException<ReadConfigurationFailureReason>)
			{
				// Rethrows the reader's own exceptions unchanged so they are not wrapped twice.
				throw;
			}
			catch (Exception ex)
			{
				throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file. See the inner exception for details.", ex, ReadConfigurationFailureReason.BadFormat);
			}
		}

		private readonly XDocument document;

		private IDictionary<string, string> settings;

		private string version;

		private bool initialised;
	}
}
