/*
 * Reads a staging configuration XML document lazily. The first call to GetSettingValue or
 * GetVersion takes the version attribute of the first configuration element and every add element
 * of the first settings element, found anywhere in the document, and caches them. Later calls
 * answer from that cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V187
{
	internal sealed class StagingConfigFileReader : IStagingConfigFileReader
	{
		#region Constructors

		public StagingConfigFileReader(XDocument document)
		{
			this.document = document;
		}

		#endregion

		#region IStagingConfigFileReader Members

		public string GetSettingValue(string key)
		{
			Initialise();

			// Keys are compared with the default string comparer, so lookup is case-sensitive. An
			// absent key is reported as MissingData rather than BadFormat.
			if (!settings.ContainsKey(key))
			{
				throw new DataReadException<ReadConfigurationFailureReason>(
					string.Format("Could not find setting '{0}' in the settings configuration.", key),
					null,
					ReadConfigurationFailureReason.MissingData);
			}

			return settings[key];
		}

		public string GetVersion()
		{
			Initialise();

			return version;
		}

		#endregion

		#region Methods

		private void Initialise()
		{
			// initialised becomes true only after a complete parse, so a failed read leaves
			// nothing cached and the next call parses again.
			if (initialised)
			{
				return;
			}

			try
			{
				XElement configurationElement = document.Descendants("configuration").FirstOrDefault();

				if (configurationElement == null)
				{
					throw new DataReadException<ReadConfigurationFailureReason>(
						"Could not read settings keys from staging config file as the configuration element was not found.",
						null,
						ReadConfigurationFailureReason.BadFormat);
				}

				var versionAttribute = configurationElement.Attribute("version");

				if (versionAttribute == null)
				{
					throw new DataReadException<ReadConfigurationFailureReason>(
						"Could not read settings keys from staging config file as the version attribute was not found.",
						null,
						ReadConfigurationFailureReason.BadFormat);
				}

				version = configurationElement.Attribute("version").Value;

				Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(version) ? "<empty>" : version);

				XElement settingsElement = document.Descendants("settings").FirstOrDefault();

				if (settingsElement == null)
				{
					throw new DataReadException<ReadConfigurationFailureReason>(
						"Could not read settings keys from staging config file as the settings element was not found.",
						null,
						ReadConfigurationFailureReason.BadFormat);
				}

				List<XElement> addElements = settingsElement.Elements("add").ToList();

				// An add element missing its key or value attribute throws NullReferenceException,
				// and a repeated key makes ToDictionary throw ArgumentException. The final catch
				// turns both into BadFormat.
				settings = addElements.ToDictionary(a => a.Attribute("key").Value, a => a.Attribute("value").Value);

				Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", settings.Count());

				initialised = true;
			}
			catch(DataReadException<ReadConfigurationFailureReason>)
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

		#endregion

		#region Members

		private readonly XDocument document;

		private IDictionary<string, string> settings;

		private string version;

		private bool initialised;

		#endregion
	}
}
