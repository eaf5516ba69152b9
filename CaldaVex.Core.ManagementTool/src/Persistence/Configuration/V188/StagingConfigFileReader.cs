/*
 * Reads a staging configuration XML document lazily. The first call to either public method parses
 * the version attribute and the settings entries into cached fields, and later calls answer from
 * that cache. Every parse or lookup failure surfaces as a DataReadException tagged BadFormat or
 * MissingData.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;

#endregion

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V188
{
	internal sealed class StagingConfigFileReader : IStagingConfigFileReader
	{
		public StagingConfigFileReader(XDocument document)
		{
			this.document = document;
		}

		/// <summary>
		/// Lookups are case-sensitive because the cache uses the default string comparer. An absent
		/// key raises MissingData instead of returning null.
		/// </summary>
		public string GetSettingValue(string key)
		{
			this.Initialise();

			if (!this.settings.ContainsKey(key))
			{
				throw new DataReadException<ReadConfigurationFailureReason>("Could not find setting '" + key + "' in the settings configuration.", null, ReadConfigurationFailureReason.MissingData);
			}

			return this.settings[key];
		}

		public string GetVersion()
		{
			this.Initialise();
			return this.version;
		}

		private void Initialise()
		{
			// The flag is set only after a full successful parse, so a failed attempt caches
			// nothing and the next call parses again.
			if (this.initialised)
			{
				return;
			}

			try
			{
				// Descendants searches the whole tree, so the first configuration element at any
				// depth is used. The settings element is found independently, not necessarily
				// inside it.
				var configuration = this.document.Descendants("configuration").FirstOrDefault();

				if (configuration == null)
				{
					throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the configuration element was not found.", null, ReadConfigurationFailureReason.BadFormat);
				}

				var versionAttribute = configuration.Attribute("version");

				if (versionAttribute == null)
				{
					throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the version attribute was not found.", null, ReadConfigurationFailureReason.BadFormat);
				}

				this.version = configuration.Attribute("version").Value;

				Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(this.version) ? "<empty>" : this.version);

				var settings = this.document.Descendants("settings").FirstOrDefault();

				if (settings == null)
				{
					throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file as the settings element was not found.", null, ReadConfigurationFailureReason.BadFormat);
				}

				var settingElements = settings.Elements("add").ToList();

				// Each add element needs both key and value attributes. A missing one throws
				// NullReferenceException and a repeated key throws ArgumentException; the general
				// catch below wraps both as BadFormat.
				this.settings = settingElements.ToDictionary(a => a.Attribute("key").Value, a => a.Attribute("value").Value);

				Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", this.settings.Count());

				this.initialised = true;
			}
			catch (DataReadException<ReadConfigurationFailureReason>)
			{
				// Rethrown unchanged so that a specific failure reason raised above is not
				// replaced by the generic BadFormat wrapper.
				throw;
			}
			catch (Exception exception)
			{
				throw new DataReadException<ReadConfigurationFailureReason>("Could not read settings keys from staging config file. See the inner exception for details.", exception, ReadConfigurationFailureReason.BadFormat);
			}
		}

		private readonly XDocument document;

		private IDictionary<string, string> settings;

		private string version;

		private bool initialised;
	}
}
