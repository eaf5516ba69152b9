/*
 * Reads a staging configuration XML document lazily. The first call to any public getter parses
 * the version attribute of the first "configuration" element, and the "add" children of the first
 * "settings" element, into a cached key/value dictionary. Later calls reuse that cache, so changes
 * made to the XDocument after a successful read are not seen. Every parse failure surfaces as a
 * DataReadException with BadFormat, while an unknown key at lookup time gives MissingData.
 */
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
	/// <summary>
	///		A class that abstracts the task of reading a host staging configuration file.
	/// </summary>
	internal sealed class StagingConfigFileReader : IStagingConfigFileReader
	{
		private readonly XDocument document;

		/// <summary>
		/// Null until Initialize succeeds; keys compare with the default ordinal, case-sensitive
		/// string comparer.
		/// </summary>
		private IDictionary<string, string> settings;
		private string version;
		/// <summary>
		/// Set only as the last step of a successful Initialize, so a failed parse is attempted
		/// again on the next call instead of leaving half-filled state cached.
		/// </summary>
		private bool initialized = false;

		/// <summary>
		///		Initialises a new instance of the <see cref="StagingConfigFileReader"/> class.
		/// </summary>
		/// <param name="document"> The document being read. </param>
		public StagingConfigFileReader(XDocument document)
		{
			this.document = document;
		}

		public string GetSettingValue(string key)
		{
			Initialize();

			// Lookup is case-sensitive, so asking for "port" does not find a setting stored as
			// "Port".
			if (!settings.ContainsKey(key))
			{
				throw new DataReadException<ReadConfigurationFailureReason>(
					$"Could not find setting '{key}' in the settings configuration.", null, ReadConfigurationFailureReason.MissingData);
			}

			return settings[key];
		}

		public string GetVersion()
		{
			Initialize();

			return version;
		}

		public IDictionary<string, string> GetAdvancedSettings()
		{
			Initialize();

			Dictionary<string, string> advancedSettings = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> pair in settings)
			{
				const string AdvancedPrefix = "advanced:";
				// Matching is ordinal: "advanced:Timeout" becomes "Timeout", while
				// "Advanced:Timeout" is skipped.
				if (pair.Key.StartsWith(AdvancedPrefix, StringComparison.Ordinal))
				{
					// Add cannot collide here because the source keys are unique and all share the
					// same stripped prefix.
					advancedSettings.Add(pair.Key.Substring(AdvancedPrefix.Length), pair.Value);
				}
			}

			return advancedSettings;
		}

		private void Initialize()
		{
			// Don't initialize if we already have.
			if (initialized) { return; }

			// Failures inside also include a duplicate key or an add element lacking its key or
			// value attribute. Both throw from ToDictionary and end up wrapped as BadFormat below.
			try
			{
				// Descendants searches the whole tree, so this is the first "configuration"
				// element in document order, not necessarily the root.
				XElement configurationElement = document.Descendants("configuration").FirstOrDefault();
				if (configurationElement == null)
				{
					throw new DataReadException<ReadConfigurationFailureReason>(
						"Could not read settings keys from staging config file as the configuration element was not found.", null, ReadConfigurationFailureReason.BadFormat);
				}

				XAttribute versionAttribute = configurationElement.Attribute("version");
				if (versionAttribute == null)
				{
					throw new DataReadException<ReadConfigurationFailureReason>(
						$"Could not read settings keys from staging config file as the version attribute was not found.", null, ReadConfigurationFailureReason.BadFormat);
				}

				// An empty attribute is accepted; it is only shown as "<empty>" in the log.
				version = configurationElement.Attribute("version").Value;
				Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(version) ? "<empty>" : version);

				// Get the 'settings' child element.
				XElement settingsElement = document.Descendants("settings").FirstOrDefault();
				if (settingsElement == null)
				{
					throw new DataReadException<ReadConfigurationFailureReason>(
						"Could not read settings keys from staging config file as the settings element was not found.", null, ReadConfigurationFailureReason.BadFormat);
				}

				// Keep track of all of the add elements in the settings element.
				List<XElement> settingAdds = settingsElement.Elements("add").ToList();

				// Read all settings into our settings dictionary.
				settings = settingAdds.ToDictionary(a => a.Attribute("key").Value, a => a.Attribute("value").Value);
				Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", settings.Count());

				initialized = true;
			}
			catch (DataReadException<ReadConfigurationFailureReason>)
			{
				// Rethrown unchanged so the exceptions raised above keep their message and reason
				// rather than being wrapped a second time.
				throw;
			}
			catch (Exception ex)
			{
				throw new DataReadException<ReadConfigurationFailureReason>(
					"Could not read settings keys from staging config file. See the inner exception for details.", ex, ReadConfigurationFailureReason.BadFormat);
			}
		}
	}
}
