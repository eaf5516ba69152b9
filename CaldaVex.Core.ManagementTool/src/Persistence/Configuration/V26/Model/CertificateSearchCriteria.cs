/*
 * Immutable description of how to look up an X.509 certificate. It holds the value to match, the
 * X509FindType that says how that value is matched, and the store location and store name to
 * search. ToString writes all four into one line of text for messages and logs.
 */
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model
{
	internal sealed class CertificateSearchCriteria
	{
		public CertificateSearchCriteria(string findValue, X509FindType findType, StoreLocation storeLocation, StoreName storeName)
		{
			this.FindValue = findValue;
			this.FindType = findType;
			this.StoreLocation = storeLocation;
			this.StoreName = storeName;
		}

		public string FindValue { get; }

		public X509FindType FindType { get; }

		public StoreLocation StoreLocation { get; }

		public StoreName StoreName { get; }

		public override string ToString()
		{
			return string.Format("[Certificate Search Criteria: FindValue='{0}', FindType='{1}', StoreLocation='{2}', StoreName='{3}']", this.FindValue, this.FindType, this.StoreLocation, this.StoreName);
		}
	}
}
