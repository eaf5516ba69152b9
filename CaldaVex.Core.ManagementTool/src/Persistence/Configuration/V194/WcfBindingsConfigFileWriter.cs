/*
 * Sets the security mode and the transport client credential type of one named WCF binding in an
 * XDocument given at construction. SetBindingSecurity descends through bindings, the binding type
 * element, the named binding, security and transport, in that order. It throws a
 * DataWriteException with reason BadFormat or MissingData at the first missing element. Attributes
 * change only after all five elements are found, so a failed lookup leaves the document unchanged,
 * and nothing here saves it.
 */
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model;
using System;
using System.Linq;
using System.Xml.Linq;

using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194 {
    internal sealed class WcfBindingsConfigFileWriter : AbstractXmlConfigFileWriter, IWcfBindingsConfigFileWriter {

        public WcfBindingsConfigFileWriter(XDocument document) : base(document, "WCF Bindings config file") { 
        }

        public void SetBindingSecurity(string bindingType, string bindingName, string securityMode, string clientCredentialType) {
            try {

                // bindings
                XElement bindingsElement = Document.Element("bindings");
                if (bindingsElement == null) {
                    throw new DataWriteException<WriteConfigurationFailureReason>(
                        $"Could not write security configuration for binding name '{bindingName}' as the bindings element was not found.",
                        null,
                        WriteConfigurationFailureReason.BadFormat
                    );
                }

                // basicHttpBinding or wsHttpBinding
                XElement bindingTypeElement = bindingsElement.Element(bindingType);
                if (bindingTypeElement == null) {
                    throw new DataWriteException<WriteConfigurationFailureReason>(
                        $"Could not write security configuration for binding name '{bindingName}' as the binding type element '{bindingType}' was not found.",
                        null,
                        WriteConfigurationFailureReason.MissingData
                    );
                }

                // binding name="xxxx"
                XElement bindingElement = bindingTypeElement
                    .Elements("binding")
                    .FirstOrDefault(e => e.Attribute("name") != null && String.Equals(e.Attribute("name").Value, bindingName, StringComparison.Ordinal));
                // Binding names are compared ordinally and case-sensitively; unnamed binding
                // elements are skipped, and with duplicate names the first in document order wins.
                if (bindingElement == null) {
                    throw new DataWriteException<WriteConfigurationFailureReason>(
                        $"Could not write security configuration for binding name '{bindingName}' as the binding configuration element was not found for the binding type '{bindingType}'.",
                        null,
                        WriteConfigurationFailureReason.MissingData
                    );
                }

                // security (inside binding element)
                XElement securityElement = bindingElement.Element("security");
                if (securityElement == null) {
                    throw new DataWriteException<WriteConfigurationFailureReason>(
                        $"Could not write security configuration for binding name '{bindingName}' as the security element was not found.",
                        null,
                        WriteConfigurationFailureReason.BadFormat
                    );
                }

                // transport (inside security element)
                XElement transportElement = securityElement.Element("transport");
                // This is the last lookup, and mode and clientCredentialType are written only
                // after it, so both change together. Passing null for either removes that
                // attribute rather than writing it empty.
                if (transportElement == null) {
                    throw new DataWriteException<WriteConfigurationFailureReason>(
                        $"Could not write security configuration for binding name '{bindingName}' as the transport element was not found.",
                        null,
                        WriteConfigurationFailureReason.MissingData
                    );
                }

                // Update the security element: <security mode="..">
                securityElement.SetAttributeValue("mode", securityMode);

                // Update the transport element: <transport clientCredentialType="..">
                transportElement.SetAttributeValue("clientCredentialType", clientCredentialType);
            } 
            catch (DataWriteException<WriteConfigurationFailureReason> dx) {
                // Must precede the general catch, so that the exceptions thrown above keep their
                // own reason instead of being rewrapped.
                throw;
            }
            catch (Exception x) {
                // Unlike the behaviors and services writers, this writer reports any other failure
                // with reason BadFormat rather than Unknown, keeping the original as the inner
                // exception.
                throw new DataWriteException<WriteConfigurationFailureReason>(
                    $"Could not write security configuration for binding name '{bindingName}'. See the inner exception for details.",
                    x,
                    WriteConfigurationFailureReason.BadFormat
                );
            }

        }
    }
}
