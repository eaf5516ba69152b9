/*
 * Reads two attributes, the log file location and the logging level, from one named trace-listener
 * entry of an already parsed logging configuration document. Both public getters walk the same
 * path through the private lookup on every call: root element, then listeners, then the matching
 * add element. Nothing is cached, so each call reflects the XDocument as it stands. Structural
 * gaps surface as DataReadException with BadFormat, and an absent listener or attribute as
 * MissingData.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26
{
	internal sealed class LoggingConfigFileReader : ILoggingConfigFileReader
	{
		private const string LoggingConfigurationElementName = "loggingConfiguration";

		// It is a HARDCODED ASSUMPTION that this is our only listener. It might not be our only listener
		// because I really don't know what's on these machines.
		private const string TraceListenerName = "Rolling FlatFile TraceListener";

		/// <summary>
		/// Parsed configuration held by reference for the reader's lifetime; every lookup reads
		/// from it afresh.
		/// </summary>
		private readonly XDocument document;

		public LoggingConfigFileReader(XDocument document)
		{
			this.document = document;
		}

		/// <summary>
		/// Returns the raw fileName attribute text unchanged; an empty attribute yields an empty
		/// string, and only an absent one throws.
		/// </summary>
		public string GetLogFileLocation()
		{
			try
			{
				var addElement = this.GetRollingFlatFileTraceListenerElement();
				var fileNameAttribute = addElement.Attribute("fileName");
				// For simplicity's sake we don't need to verify this in a custom structure since the file name is the
				// only thing we read.
				if (fileNameAttribute == null)
				{
					throw new DataReadException<ReadConfigurationFailureReason>(string.Format(
						"Could not read the log file location for the log listener from the log configuration file as the fileName attribute is not defined."
					), null, ReadConfigurationFailureReason.MissingData);
				}

				return fileNameAttribute.Value;
			}
			catch (ArgumentNullException exception)
			{
				throw new DataReadException<ReadConfigurationFailureReason>(string.Format(
					"Could not read the file location for the log listener from the log configuration file. See the inner exception for details."
				), exception, ReadConfigurationFailureReason.BadFormat);
			}
		}

		/// <summary>
		/// Mirrors GetLogFileLocation but reads the filter attribute, returned as raw text with no
		/// check that it names a known level.
		/// </summary>
		public string GetLoggingLevel()
		{
			try
			{
				var addElement = this.GetRollingFlatFileTraceListenerElement();
				var filterAttribute = addElement.Attribute("filter");
				if (filterAttribute == null)
				{
					throw new DataReadException<ReadConfigurationFailureReason>(string.Format(
						"Could not read the logging level for the log listener from the log configuration file as the filter attribute is not defined."
					), null, ReadConfigurationFailureReason.MissingData);
				}

				return filterAttribute.Value;
			}
			catch (ArgumentNullException exception)
			{
				throw new DataReadException<ReadConfigurationFailureReason>(string.Format(
					"Could not read the logging level for the log listener from the log configuration file. See the inner exception for details."
				), exception, ReadConfigurationFailureReason.BadFormat);
			}
		}

		private XElement GetRollingFlatFileTraceListenerElement()
		{
			// XDocument.Elements sees only the document's root, so this succeeds only when the
			// root itself is named loggingConfiguration, not when it is nested deeper.
			var loggingConfigurationElement = this.document.Elements(LoggingConfigurationElementName)
				.FirstOrDefault();
			if (loggingConfigurationElement == null)
			{
				throw new DataReadException<ReadConfigurationFailureReason>(
					"Could not load logging configuration as the logging configuration element was not found.",
					null, ReadConfigurationFailureReason.BadFormat
				);
			}

			var listenersElements = loggingConfigurationElement.Elements("listeners");
			// Only the first listeners element is searched; a listener defined in a later one is
			// not found.
			var listenersElement = listenersElements.FirstOrDefault();
			if (listenersElement == null)
			{
				throw new DataReadException<ReadConfigurationFailureReason>(
					"Could not load logging configuration as the logging configuration listeners element was not found.",
					null, ReadConfigurationFailureReason.BadFormat
				);
			}

			// Names must match exactly and case-sensitively; two add elements with this name make
			// SingleOrDefault throw InvalidOperationException, which the callers' catch blocks do
			// not convert.
			var addElement = listenersElement.Elements("add")
						.SingleOrDefault(e => e.Attribute("name") != null && e.Attribute("name").Value == TraceListenerName);
			if (addElement == null)
			{
				throw new DataReadException<ReadConfigurationFailureReason>(
					"Could not load logging configuration as the add element for the trace listener was not found.",
					null, ReadConfigurationFailureReason.MissingData
				);
			}

			return addElement;
		}
	}
}
