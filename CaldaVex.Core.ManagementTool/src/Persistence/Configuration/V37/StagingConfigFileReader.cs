using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V37
{
	/// <summary>
	/// Responsible for providing access to the settings keys and the V37 staging file version.
	/// As is implied by the V37 this is the version of the configuration files that can be read by this class.
	/// </summary>
	internal sealed class StagingConfigFileReader : IStagingConfigFileReader
	{
		#region Fields
		#region Instance
		/// <summary>
		/// Backing field of the same name.
		/// </summary>
		private readonly XDocument document;
		/// <summary>
		/// Backing field of the same name.
		/// </summary>
		private IDictionary<string, string> settings;
		/// <summary>
		/// Backing field of the same name.
		/// </summary>
		private string version;
		/// <summary>
		/// Flag determining whether initialisation of instance has been made
		/// </summary>
		private bool initialised;
		#endregion
		#endregion

		#region Constructors
		/// <summary>
		/// Creates a new instance of the <see cref="StagingConfigFileReader"/> class.
		/// </summary>
		/// <param name="document">
		/// Contains the staging config file to work from.
		/// Only includes the staging version elements within the file.
		/// Makes assumptions that the elements inside the methods are correct.
		/// If the elements are wrong then the class will throw <see cref="DataReadException{ReadConfigurationFailureReason}"/> exceptions.
		/// The caller must ensure that the arguments are not null.
		/// </param>
		public StagingConfigFileReader(XDocument document)
		{
			// The document is only stored here and is not read until the first GetSettingValue or
			// GetVersion call. A file with a missing element therefore builds a reader without
			// error and throws only when it is first used.
			this.document = document;
		}
		#endregion

		#region Methods
		#region Internal
		/// <summary>
		/// Gets the setting value with the given key.
		/// </summary>
		/// <param name="key">
		/// The settings key value to obtain from the sections.
		/// Could be anything at all depending upon the names in the file.
		/// The caller must ensure that the arguments are not null.
		/// </param>
		/// <returns>
		/// Returns the string with the given key.
		/// Guaranteed not to be null.
		/// </returns>
		/// <exception cref="DataReadException{ReadConfigurationFailureReason}">
		/// Thrown if the settings key cannot be found in the file.
		/// Thrown if the version information cannot be found in the file.
		/// </exception>
		public string GetSettingValue(string key)
		{
			// Delegate to an initialiser that finds the required information and caches it.
			this.Initialise();

			// Check to see if the settings key is available.
			if (!this.settings.ContainsKey(key))
			{
				// A key that is present with an empty value attribute returns an empty string.
				// Only a key that is wholly absent reaches this throw, as MissingData rather than
				// BadFormat.
				throw new DataReadException<ReadConfigurationFailureReason>(
					"Could not find setting '" + key + "' in the settings configuration.",
					null,
					ReadConfigurationFailureReason.MissingData);
			}

			// Return the value as required.
			return this.settings[key];
		}

		/// <summary>
		/// Gets the version number that the file has been stamped with.
		/// </summary>
		/// <returns>
		/// Returns the staging version as per the file.
		/// If the staging version has not been set in the file then we return empty string.
		/// This is a friendly failure for this method.
		/// </returns>
		/// <exception cref="DataReadException{ReadConfigurationFailureReason}">
		/// Thrown if the version element could not be found.
		/// </exception>
		public string GetVersion()
		{
			// The version is cached together with the settings, so this call also fails if the
			// settings element is absent. An empty version attribute comes back as an empty
			// string, not as an error.
			this.Initialise();
			return this.version;
		}
		#endregion

		#region Private
		/// <summary>
		/// Responsible for initialising the instance of this class.
		/// </summary>
		/// <exception cref="DataReadException{ReadConfigurationFailureReason}">
		/// Thrown if the version is not present in the XML document.
		/// Thrown if the settings keys could not be read.
		/// </exception>
		private void Initialise()
		{
			// If we've already been initialised delegate to the other methods and simply return. Saves reading from
			// the file constantly.
			if (this.initialised)
			{
				// The flag is set only after every step below succeeds. A failed attempt leaves it
				// false, so each later call reads the document again and throws again.
				return;
			}

			// Any other failure in this block is wrapped as BadFormat with the cause kept as the
			// inner exception. This includes an add element without a key or value attribute, and
			// a duplicate key, which ToDictionary rejects.
			try
			{
				// First obtain the element that should contain the version information.
				XElement configurationElement = this.document.Descendants("configuration").FirstOrDefault();

				// Check to see if that element could be found.
				if (configurationElement == null)
				{
					// Descendants searches the whole tree, so the first configuration element at
					// any depth is used, not only the root.
					throw new DataReadException<ReadConfigurationFailureReason>(
						"Could not read settings keys from staging config file as the configuration element was not found.",
						null,
						ReadConfigurationFailureReason.BadFormat);
				}

				// A configuration element without a version attribute is a format error, but an
				// empty attribute value is accepted.
				XAttribute versionAttribute = configurationElement.Attribute("version");
				if (versionAttribute == null)
				{
					throw new DataReadException<ReadConfigurationFailureReason>(
						"Could not read settings keys from staging config file as the version attribute was not found.",
						null,
						ReadConfigurationFailureReason.BadFormat);
				}

				// Obtain the version value from this element.
				this.version = configurationElement.Attribute("version").Value;

				// An empty version is logged as a marker so that it stays visible in the log line.
				Logger.Verbose("Read staging file version as '{0}'.", string.IsNullOrEmpty(this.version) ? "<empty>" : this.version);

				// Now find the settings element in the document.
				XElement settingsElements = this.document.Descendants("settings").FirstOrDefault();

				// Check to see if the element could be located.
				if (settingsElements == null)
				{
					// The first settings element at any depth is used, and any others are ignored.
					// Only direct add children of it are read.
					throw new DataReadException<ReadConfigurationFailureReason>(
						"Could not read settings keys from staging config file as the settings element was not found.",
						null,
						ReadConfigurationFailureReason.BadFormat);
				}

				// Get the add elements from the settings element.
				List<XElement> keyValueElements = settingsElements.Elements("add").ToList();

				// Now turn each element into a dictionary item that will be added to the settings keys.
				this.settings = keyValueElements.ToDictionary(a => a.Attribute("key").Value, a => a.Attribute("value").Value);

				// From here on the settings are read only from this dictionary, so changes made to
				// the document after this point are not seen.
				Logger.Verbose("Read and cached '{0}' key/value pairs from the settings element.", this.settings.Count());

				// Make sure that we know that we've been initialised now.
				this.initialised = true;
			}
			catch (DataReadException<ReadConfigurationFailureReason>)
			{
				// Propagate.
				throw;
			}
			catch (Exception e)
			{
				// Could not obtain settings from the settings key values in the configuration.
				throw new DataReadException<ReadConfigurationFailureReason>(
					"Could not read settings keys from staging config file. See the inner exception for details.",
					e,
					ReadConfigurationFailureReason.BadFormat);
			}
		}
		#endregion
		#endregion
	}
}
