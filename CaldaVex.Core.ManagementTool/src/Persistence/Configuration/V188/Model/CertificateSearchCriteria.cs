/*
 * Immutable description of how to locate an X.509 certificate: a find value, interpreted according
 * to the find type, searched in one store name at one store location.
 */
#region Using Directives

using System.Security.Cryptography.X509Certificates;

#endregion

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V188.Model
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

		/// <summary>
		/// Formats all four fields into one bracketed line; FindValue is quoted as given, so a null
		/// value shows as empty quotes.
		/// </summary>
		public override string ToString()
		{
			return $"[Certificate Search Criteria: FindValue='{this.FindValue}', FindType='{this.FindType}', StoreLocation='{this.StoreLocation}', StoreName='{this.StoreName}']";
		}
	}
}
