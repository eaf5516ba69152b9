using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26.Model
{
	/// <summary>
	/// A set of criteria that to decide which certificate to read.
	/// </summary>
	internal sealed class CertificateSearchCriteria
	{
		public CertificateSearchCriteria(string findValue, X509FindType findType, StoreLocation storeLocation,
			StoreName storeName)
		{
			this.FindValue = findValue;
			this.FindType = findType;
			this.StoreLocation = storeLocation;
			this.StoreName = storeName;
		}

		/// <summary>
		/// Query to find the certificate.
		/// </summary>
		public string FindValue { get; }

		/// <summary>
		/// Mode to find the certificate.
		/// </summary>
		public X509FindType FindType { get; }

		/// <summary>
		/// Location the certificate can be found at.
		/// </summary>
		public StoreLocation StoreLocation { get; }

		/// <summary>
		/// Subtype of location the certificate can be found at.
		/// </summary>
		public StoreName StoreName { get; }

		/// <summary>
		/// Used for diagnostics, and it includes FindValue verbatim, so the result carries whatever
		/// query text was configured.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[Certificate Search Criteria: FindValue='{0}', FindType='{1}', StoreLocation='{2}', StoreName='{3}']",
				this.FindValue, this.FindType, this.StoreLocation, this.StoreName);
		}
	}
}
