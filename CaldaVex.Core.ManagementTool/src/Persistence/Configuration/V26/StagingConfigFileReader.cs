using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V26
{
	/// <summary>
	/// Reads the version and settings from a staging XML document once, on first use, and answers
	/// later calls from that cache.
	/// </summary>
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

		/// <summary>
		/// Throws MissingData rather than returning null, so callers can tell an absent key from an
		/// empty value.
		/// </summary>
		public string GetSettingValue(string key)
		{
			this.Initialise();
			if(!this.settings.ContainsKey(key))
				throw new DataReadException<ReadConfigurationFailureReason>("Could not find setting '" + key + "' in the settings configuration.", failureReason: ReadConfigurationFailureReason.MissingData);

			return this.settings[key];
		}

		public string GetVersion()
		{
			this.Initialise();
			return this.version;
		}

		/// <summary>
		/// Sets the initialised flag only after every step succeeds, so a failed read is tried
		/// again on the next call.
		/// </summary>
		private void Initialise()
		{
			// No need to lock because of the non-concurrent nature of the Management Tool.
			if(this.initialised)
				return;

			// Every failure leaves here as a DataReadException with reason BadFormat, so callers
			// only need one catch.
			try
			{
				// Read config version file.
				var configurationElement = this.document.Descendants("configuration").FirstOrDefault();
				// Uses the first "configuration" element at any depth, not only the root.
				if(configurationElement == null)
					throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the configuration element was not found.", failureReason: ReadConfigurationFailureReason.BadFormat);

				var versionAttribute = configurationElement.Attribute("version");
				// The attribute must exist, but its value may be empty; the log shows "<empty>" in
				// that case.
				if(versionAttribute == null)
					throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the version attribute was not found.", failureReason: ReadConfigurationFailureReason.BadFormat);

				this.version = configurationElement.Attribute("version").Value;
				Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(this.version) ? "<empty>" : this.version);
				// Takes the first "settings" element anywhere in the document, whether or not it
				// sits inside the configuration element.
				var settingElement = this.document.Descendants("settings").FirstOrDefault();
				if(settingElement == null)
					throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the settings element was not found.", failureReason: ReadConfigurationFailureReason.BadFormat);

				// Zero "add" elements is accepted and gives an empty settings dictionary.
				var addElements = settingElement.Elements("add").ToList();

				// No longer trim keys because they are not supported being name/value pair.
				this.settings = addElements.ToDictionary(a => a.Attribute("key").Value, a => a.Attribute("value").Value);

				Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", this.settings.Count());
				this.initialised = true;
			}
			catch(DataReadException<ReadConfigurationFailureReason>)
			{
				// Just rethrow all DataReadExceptions as they will already be contain a decent reason message.
				throw;
			}
			catch(Exception ex)
			{
				// This is just a catch-all for XmlExceptions and other unforeseen exceptions.
				// These are abstracted away in the browse dialog, however, it helps to have a reason in the logs.
				throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file. See the inner exception for details.", ex, ReadConfigurationFailureReason.BadFormat);
			}
		}
	}
}
