/*
 * Builds the certificate search criteria for a named WCF service behavior from a parsed
 * configuration document. The public method walks serviceBehaviors, the named behavior,
 * serviceCredentials and serviceCertificate, throwing DataReadException at the first missing step.
 * It then hands the certificate element to four private helpers. Those helpers each read one
 * attribute and fall back to defaults instead of throwing for absent or unparseable values, so a
 * certificate element with no attributes still yields criteria.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26
{
	internal sealed class WcfBehaviorsConfigFileReader : IWcfBehaviorsConfigFileReader
	{
		private const string ServiceBehaviorsElementName = "serviceBehaviors";
		private const string ServiceCredentialsElementName = "serviceCredentials";
		private const string ServiceCertificateElementName = "serviceCertificate";

		/// <summary>
		/// Parsed document held by reference; each call searches it afresh.
		/// </summary>
		private readonly XDocument document;

		public WcfBehaviorsConfigFileReader(XDocument document)
		{
			this.document = document;
		}

		public CertificateSearchCriteria GetCertificateForBehavior(string behaviorName)
		{
			try
			{
				// Descendants searches the whole document, so serviceBehaviors is found at any
				// depth; when several exist, only the first in document order is used.
				var serviceBehaviorsElement = this.document.Descendants(ServiceBehaviorsElementName).FirstOrDefault();
				if (serviceBehaviorsElement == null)
				{
					throw new DataReadException<ReadConfigurationFailureReason>(string.Format(
						"Could not load certificate for behavior name '{0}' as the service behaviors element was not found.",
						behaviorName
					), null, ReadConfigurationFailureReason.BadFormat);
				}

				// Behavior names are compared ordinally, so case must match exactly; if two
				// behaviors share a name, the first wins.
				var behaviorElement = serviceBehaviorsElement.Elements("behavior")
					.FirstOrDefault(
						e => e.Attribute("name") != null
							&& string.Equals(e.Attribute("name").Value, behaviorName, StringComparison.Ordinal)
					);
				if (behaviorElement == null)
				{
					throw new DataReadException<ReadConfigurationFailureReason>(string.Format(
						"Could not load certificate for behavior name '{0}' as the behavior element with that name was not found.",
						behaviorName
					), null, ReadConfigurationFailureReason.MissingData);
				}

				// Unlike the behavior lookup, SingleOrDefault here throws
				// InvalidOperationException when the behavior has two serviceCredentials elements,
				// and that exception is not converted by the catch below.
				var serviceCredentialsElement = behaviorElement.Elements(ServiceCredentialsElementName)
					.SingleOrDefault();
				if (serviceCredentialsElement == null)
				{
					throw new DataReadException<ReadConfigurationFailureReason>(string.Format(
						"Could not load certificate for behavior name '{0}' as the service credentials element was not found.",
						behaviorName
					), null, ReadConfigurationFailureReason.MissingData);
				}

				var serviceCertificateElement = serviceCredentialsElement.Elements(ServiceCertificateElementName)
					.SingleOrDefault();
				if (serviceCertificateElement == null)
				{
					throw new DataReadException<ReadConfigurationFailureReason>(string.Format(
						"Could not load certificate for behavior name '{0}' as the service certificate element was not found.",
						behaviorName
					), null, ReadConfigurationFailureReason.MissingData);
				}

				// The four values feed the CertificateSearchCriteria constructor in its parameter
				// order: find value, find type, store location, store name.
				var findValue = GetFindValueFromCertificateElement(serviceCertificateElement);
				var findType = GetFindTypeFromServiceCertificateElement(serviceCertificateElement);
				var storeLocation = GetStoreLocationFromCertificateElement(serviceCertificateElement);
				var storeName = GetStoreNameFromCertificateElement(serviceCertificateElement);
				return new CertificateSearchCriteria(findValue, findType, storeLocation, storeName);
			}
			catch (ArgumentNullException exception)
			{
				// Only ArgumentNullException is converted here, reported as BadFormat with the
				// original kept as the inner exception.
				throw new DataReadException<ReadConfigurationFailureReason>(string.Format(
					"Could not load certificate for behavior name '{0}'. See the inner exception for details.",
					behaviorName
				), exception, ReadConfigurationFailureReason.BadFormat);
			}
		}

		private static string GetFindValueFromCertificateElement(XElement serviceCertificateElement)
		{
			AssertionHelper.NotNull(serviceCertificateElement, "serviceCertificateElement");

			var findValueAttribute = serviceCertificateElement.Attribute("findValue");
			// An absent findValue becomes an empty string rather than null.
			return findValueAttribute != null ? findValueAttribute.Value : string.Empty;
		}

		private static System.Security.Cryptography.X509Certificates.StoreLocation
			GetStoreLocationFromCertificateElement(XElement serviceCertificateElement)
		{
			AssertionHelper.NotNull(serviceCertificateElement, "serviceCertificateElement");

			var storeLocationAttribute = serviceCertificateElement.Attribute("storeLocation");
			System.Security.Cryptography.X509Certificates.StoreLocation storeLocation;
			// Enum.TryParse is case-sensitive here and also accepts numeric text: CurrentUser
			// parses, currentuser falls back to LocalMachine, and a number such as 1 is taken as
			// the enum value with that number.
			if (storeLocationAttribute == null
				|| !Enum.TryParse(storeLocationAttribute.Value, out storeLocation))
			{
				storeLocation = System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine;
			}

			return storeLocation;
		}

		private static System.Security.Cryptography.X509Certificates.StoreName
			GetStoreNameFromCertificateElement(XElement serviceCertificateElement)
		{
			AssertionHelper.NotNull(serviceCertificateElement, "serviceCertificateElement");

			var storeNameAttribute = serviceCertificateElement.Attribute("storeName");
			System.Security.Cryptography.X509Certificates.StoreName storeName;
			// Same fallback rule as the store location: absent, misspelled or wrongly cased text
			// gives My, while numeric text is taken as an enum value even if no named member has
			// it.
			if (storeNameAttribute == null
				|| !Enum.TryParse(storeNameAttribute.Value, out storeName))
			{
				// Assume Personal (My) unless told completely otherwise.
				storeName = System.Security.Cryptography.X509Certificates.StoreName.My;
			}

			return storeName;
		}

		private static System.Security.Cryptography.X509Certificates.X509FindType
			GetFindTypeFromServiceCertificateElement(XElement serviceCertificateElement)
		{
			AssertionHelper.NotNull(serviceCertificateElement, "serviceCertificateElement");

			var findTypeAttribute = serviceCertificateElement.Attribute("x509FindType");
			System.Security.Cryptography.X509Certificates.X509FindType findType;
			// Reads the x509FindType attribute, not findType; for example FindByThumbprint parses
			// as given, while an absent attribute gives the subject distinguished name default.
			if (findTypeAttribute == null
				|| !Enum.TryParse(findTypeAttribute.Value, out findType))
			{
				// Assume Subject DN unless told completely otherwise.
				findType = System.Security.Cryptography.X509Certificates.X509FindType.FindBySubjectDistinguishedName;
			}

			return findType;
		}
	}
}
