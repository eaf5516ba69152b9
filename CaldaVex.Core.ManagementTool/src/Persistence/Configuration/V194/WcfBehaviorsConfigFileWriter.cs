/*
 * Points one named WCF service behavior at a certificate by editing its serviceCertificate element
 * in an XDocument given at construction. SetCertificateForBehavior walks serviceBehaviors,
 * behavior, serviceCredentials and serviceCertificate in that order. It throws a
 * DataWriteException with reason BadFormat or MissingData at the first missing step and writes
 * only once every element is found. The edit stays in memory, because nothing here saves the
 * document.
 */
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model;
using System;
using System.Linq;
using System.Xml.Linq;

using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194 {
    internal sealed class WcfBehaviorsConfigFileWriter : AbstractXmlConfigFileWriter, IWcfBehaviorsConfigFileWriter {

        /// <summary>
        /// The names are plain strings with no XML namespace, so they match only elements that are
        /// in no namespace.
        /// </summary>
        private const string ServiceBehaviorsElementName = "serviceBehaviors";
        private const string ServiceCredentialsElementName = "serviceCredentials";
        private const string ServiceCertificateElementName = "serviceCertificate";

        public WcfBehaviorsConfigFileWriter(XDocument document) : base(document, "WCF Behaviours config file") { 
        }

        public void SetCertificateForBehavior(string behaviorName, CertificateSearchCriteria certificateSearchCriteria) {
            try {

                // serviceBehaviors
                XElement serviceBehaviorsElement = Document.Descendants(ServiceBehaviorsElementName).FirstOrDefault();
                if (serviceBehaviorsElement == null) {
                    throw new DataWriteException<WriteConfigurationFailureReason>(
                        $"Could not write certificate for behavior name '{behaviorName}' as the service behaviors element was not found.",
                        null,
                        WriteConfigurationFailureReason.BadFormat
                    );
                }

                // behavior name="xxxx"
                XElement behaviorElement = serviceBehaviorsElement
                    .Elements("behavior")
                    .FirstOrDefault(e => e.Attribute("name") != null && String.Equals(e.Attribute("name").Value, behaviorName, StringComparison.Ordinal));
                // The lookup above compares names ordinally and case-sensitively, so 'Default'
                // does not match 'default'. Elements without a name attribute are skipped instead
                // of throwing, and with duplicate names the first in document order is changed.
                if (behaviorElement == null) {
                    throw new DataWriteException<WriteConfigurationFailureReason>(
                        $"Could not write certificate for behavior name '{behaviorName}' as the behavior element with that name was not found.",
                        null,
                        WriteConfigurationFailureReason.BadFormat
                    );
                }

                // serviceCredentials
                XElement serviceCredentialsElement = behaviorElement.Elements(ServiceCredentialsElementName).SingleOrDefault();
                // SingleOrDefault above throws InvalidOperationException when there are two
                // serviceCredentials children, and the general catch wraps it with reason Unknown;
                // the serviceCertificate lookup behaves the same way.
                if (serviceCredentialsElement == null) {
                    throw new DataWriteException<WriteConfigurationFailureReason>(
                        $"Could not write certificate for behavior name '{behaviorName}' as the service credentials element was not found.",
                        null,
                        WriteConfigurationFailureReason.MissingData
                    );
                }

                // serviceCertificate
                XElement serviceCertificateElement = serviceCredentialsElement.Elements(ServiceCertificateElementName).SingleOrDefault();
                if (serviceCertificateElement == null) {
                    throw new DataWriteException<WriteConfigurationFailureReason>(
                        $"Could not write certificate for behavior name '{behaviorName}' as the service certificate element was not found.",
                        null,
                        WriteConfigurationFailureReason.MissingData
                    );
                }

                // Update the values
                serviceCertificateElement.SetAttributeValue("storeLocation", certificateSearchCriteria.StoreLocation);
                serviceCertificateElement.SetAttributeValue("storeName", certificateSearchCriteria.StoreName);
                // Set to the constant FindByThumbprint, so WCF reads findValue as a certificate
                // thumbprint.
                serviceCertificateElement.SetAttributeValue("x509FindType", System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint);
                // A null FindValue removes the findValue attribute instead of writing an empty
                // one, as SetAttributeValue does with null.
                serviceCertificateElement.SetAttributeValue("findValue", certificateSearchCriteria.FindValue);
            } 
            catch (DataWriteException<WriteConfigurationFailureReason> dx) {
                // This clause must stay before the general one, so that the exceptions raised
                // above keep their specific reason instead of being rewrapped as Unknown.
                throw;
            }
            catch (Exception x) {
                throw new DataWriteException<WriteConfigurationFailureReason>(
                    $"Could not write certificate for behavior name '{behaviorName}'. See the inner exception for details.",
                    x,
                    WriteConfigurationFailureReason.Unknown
                );
            }

        }
    }
}
