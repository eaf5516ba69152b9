/*
 * Changes an XML logging configuration held in the base class's Document, setting the fileName or
 * filter attribute of one named trace listener entry under loggingConfiguration/listeners. Both
 * public setters find that entry through the same private lookup. Any exception from the lookup or
 * the write reaches callers as a DataWriteException with reason BadFormat, carrying the original
 * exception as its inner exception.
 */
using System.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
    internal sealed class LoggingConfigFileWriter : AbstractXmlConfigFileWriter, ILoggingConfigFileWriter
    {
        private const string LoggingConfigurationElementName = "loggingConfiguration";
        /// <summary>
        /// Compared ordinally, so it is case-sensitive, against the name attribute of each add
        /// element under listeners.
        /// </summary>
        private const string TraceListenerName = "Rolling FlatFile TraceListener";

        public LoggingConfigFileWriter(System.Xml.Linq.XDocument document)
            : base(document, "Host logging config file")
        {
        }

        #region public methods

        public void SetLogFileLocation(string logFileLocation)
        {
            try
            {
                var traceListenerElement = GetRollingFlatFileTraceListenerElement();
                // SetAttributeValue adds the attribute if it is absent; passing null removes it
                // instead of writing an empty value.
                traceListenerElement.SetAttributeValue("fileName", logFileLocation);
            }
            catch (System.Exception ex)
            {
                // Because this catch wraps everything, the lookup's MissingData exception also
                // reaches the caller as BadFormat, with that exception as the inner one.
                throw new DataWriteException<WriteConfigurationFailureReason>("Could not write the log file location for the log listener to the log configuration file. See the inner exception for details.", ex, WriteConfigurationFailureReason.BadFormat);
            }
        }

        public void SetLoggingLevel(string loggingLevel)
        {
            try
            {
                var traceListenerElement = GetRollingFlatFileTraceListenerElement();
                traceListenerElement.SetAttributeValue("filter", loggingLevel);
            }
            catch (System.Exception ex)
            {
                throw new DataWriteException<WriteConfigurationFailureReason>("Could not write the logging level for the log listener to the log configuration file. See the inner exception for details.", ex, WriteConfigurationFailureReason.BadFormat);
            }
        }
        #endregion

        #region private methods

        private System.Xml.Linq.XElement GetRollingFlatFileTraceListenerElement()
        {
            // On an XDocument, Elements only returns the root element, so this finds something
            // only when the root itself is named loggingConfiguration.
            var loggingElement = Document.Elements(LoggingConfigurationElementName).FirstOrDefault();
            if(loggingElement == null)
            {
                throw new DataWriteException<WriteConfigurationFailureReason>("Could not write logging configuration as the logging configuration element was not found.", null, WriteConfigurationFailureReason.BadFormat);
            }

            var listenersElements = loggingElement.Elements("listeners");
            var listenersElement = listenersElements.FirstOrDefault();
            if(listenersElement == null)
            {
                throw new DataWriteException<WriteConfigurationFailureReason>("Could not write logging configuration as the logging configuration listeners element was not found.", null, WriteConfigurationFailureReason.BadFormat);
            }

            var traceListenerElements = listenersElement.Elements("add");
            // SingleOrDefault throws InvalidOperationException if two add elements carry this
            // name; the public setters then wrap it as BadFormat.
            var traceListenerElement = traceListenerElements.SingleOrDefault(e => e.Attribute("name") != null && string.Equals(e.Attribute("name").Value, TraceListenerName, System.StringComparison.Ordinal));
            if(traceListenerElement == null)
            {
                // This missing-listener case alone uses MissingData; the structural failures above
                // use BadFormat.
                throw new DataWriteException<WriteConfigurationFailureReason>("Could not write logging configuration as the add element for the trace listener was not found.", null, WriteConfigurationFailureReason.MissingData);
            }
            return traceListenerElement;
        }
        #endregion
    }
}
