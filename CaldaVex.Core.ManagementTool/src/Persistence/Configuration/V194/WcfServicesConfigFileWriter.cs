/*
 * Sets the behaviorConfiguration attribute of one named WCF service in an XDocument given at
 * construction, which ties that service to the named behavior. A missing root or service raises a
 * DataWriteException with reason BadFormat or MissingData, and any other failure is wrapped with
 * reason Unknown. A null behaviorConfiguration removes the attribute, and the edit stays in
 * memory.
 */
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model;
using System;
using System.Linq;
using System.Xml.Linq;

using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194 {
    internal sealed class WcfServicesConfigFileWriter : AbstractXmlConfigFileWriter, IWcfServicesConfigFileWriter {

        public WcfServicesConfigFileWriter(XDocument document) : base(document, "WCF Services config file") { 
        }

        public void SetBehaviorConfiguration(string serviceName, string behaviorConfiguration) {
            try {

                // services
                XElement servicesElement = Document.Element("services");
                // Element on an XDocument checks only the root, so the document's root element
                // must itself be named services.
                if (servicesElement == null) {
                    throw new DataWriteException<WriteConfigurationFailureReason>(
                        $"Could not write services configuration for service name '{serviceName}' as the services element was not found.",
                        null,
                        WriteConfigurationFailureReason.BadFormat
                    );
                }

                // service name="xxxx"
                XElement serviceElement = servicesElement
                    .Elements("service")
                    .FirstOrDefault(e => e.Attribute("name") != null && String.Equals(e.Attribute("name").Value, serviceName, StringComparison.Ordinal));
                // Service names are compared ordinally and case-sensitively; unnamed service
                // elements are skipped, and with duplicate names only the first in document order
                // is changed.
                if (serviceElement == null) {
                    throw new DataWriteException<WriteConfigurationFailureReason>(
                        $"Could not write services configuration for service name '{serviceName}' as the service element was not found.",
                        null,
                        WriteConfigurationFailureReason.MissingData
                    );
                }

                // Update the service element: <service behaviorConfiguration="..">
                serviceElement.SetAttributeValue("behaviorConfiguration", behaviorConfiguration);
            } 
            catch (DataWriteException<WriteConfigurationFailureReason> dx) {
                // Rethrows this method's own exceptions untouched; without this earlier clause,
                // the general catch would rewrap them with reason Unknown.
                throw;
            }
            catch (Exception x) {
                throw new DataWriteException<WriteConfigurationFailureReason>(
                    $"Could not write services configuration for service name '{serviceName}'. See the inner exception for details.",
                    x,
                    WriteConfigurationFailureReason.Unknown
                );
            }

        }
    }
}
