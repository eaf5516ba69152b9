/*
 * Edits a staging configuration XDocument in place through the Document held by
 * AbstractXmlConfigFileWriter; this class only changes the tree. Settings are "add" elements with
 * key and value attributes under the first "settings" element in document order. SetSettingValue
 * only updates an entry that already exists and throws BadFormat otherwise.
 * WriteAdvancedConfiguration prefixes each key with "advanced:" and creates entries as needed,
 * mirroring what the reader's GetAdvancedSettings strips off. SetVersion writes the version
 * attribute on the first "configuration" element.
 */
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Model;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
	/// <summary>
	///		A class that abstracts the task of writing to a staging host configuration file.
	/// </summary>
	internal sealed class StagingConfigFileWriter : AbstractXmlConfigFileWriter, IStagingConfigFileWriter
	{
		public StagingConfigFileWriter(XDocument document)
			: base(document, "Staging config file")
		{
		}

		public void SetSettingValue(string key, string value)
		{
			AssertionHelper.NotNull(value, nameof(value));
			AssertionHelper.NotNull(key, nameof(key));

			XElement settingsElement = Document.Descendants("settings").FirstOrDefault();
			if (settingsElement == null)
			{
				throw new DataWriteException<WriteConfigurationFailureReason>(
					"Could not write setting key to staging config file as the settings element was not found.", null, WriteConfigurationFailureReason.BadFormat);
			}

			// Keep track of all of the add elements in the settings element.
			XElement addElement = settingsElement.Elements("add").FirstOrDefault(e => e.Attribute("key") != null && string.Equals(e.Attribute("key").Value, key, System.StringComparison.Ordinal));
			// The search above skips add elements without a key attribute and compares ordinally,
			// so "Port" does not match "port"; with duplicate keys only the first is changed.
			if (addElement == null)
			{
				throw new DataWriteException<WriteConfigurationFailureReason>(
					$"Could not write settings key '{key}' to staging config file as the add element for that setting was not found.", null, WriteConfigurationFailureReason.BadFormat);
			}

			// Creates the value attribute if the matched element had none.
			addElement.SetAttributeValue("value", value);
		}

		public void SetVersion(string version)
		{
			// Find the configuration element.
			XElement configurationElement = Document.Descendants("configuration").FirstOrDefault();
			if (configurationElement == null)
			{
				throw new DataWriteException<WriteConfigurationFailureReason>(
					"Could not write settings version to staging config file as the configuration element was not found.", null, WriteConfigurationFailureReason.BadFormat);
			}

			// Version is not null-checked; SetAttributeValue with null removes the attribute, and
			// the reader then rejects the file as BadFormat.
			configurationElement.SetAttributeValue("version", version);
		}

		public void WriteAdvancedConfiguration(IDictionary<string, string> customProperties)
		{
			// A key "Timeout" is stored as "advanced:Timeout"; advanced entries already in the
			// file but absent from the dictionary are left as they are.
			foreach (KeyValuePair<string, string> kvp in customProperties)
			{
				SetOrAddSettingValue($"advanced:{kvp.Key}", kvp.Value);
			}
		}

		private void SetOrAddSettingValue(string key, string value)
		{
			AssertionHelper.NotNull(value, nameof(value));
			AssertionHelper.NotNull(key, nameof(key));

			XElement settingsElement = Document.Descendants("settings").FirstOrDefault();
			if (settingsElement == null)
			{
				throw new DataWriteException<WriteConfigurationFailureReason>(
					"Could not write setting key to staging config file as the settings element was not found.", null, WriteConfigurationFailureReason.BadFormat);
			}

			// Keep track of all of the add elements in the settings element.
			XElement addElement = settingsElement.Elements("add").FirstOrDefault(e => e.Attribute("key") != null && string.Equals(e.Attribute("key").Value, key, System.StringComparison.Ordinal));
			if (addElement == null)
			{
				// New entries are appended after the existing add elements.
				addElement = new XElement("add");

				addElement.SetAttributeValue("key", key);
				settingsElement.Add(addElement);
			}

			addElement.SetAttributeValue("value", value);
		}
	}
}
