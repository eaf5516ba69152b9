using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V37.Model
{
	/// <summary>
	/// Describes the criteria for finding a certificate from the certificate store on this computer.
	/// </summary>
	internal sealed class CertificateSearchCriteria
	{
		#region Constructors
		/// <summary>
		/// Creates a new instance of the <see cref="CertificateSearchCriteria"/> class.
		/// </summary>
		/// <param name="findValue">
		/// The value that we are going to find in the certificate store.
		/// </param>
		/// <param name="findType">
		/// The type of the find operation.
		/// </param>
		/// <param name="storeLocation">
		/// The certificate store location (e.g. LocalMachine).
		/// </param>
		/// <param name="storeName">
		/// The certificate store name (e.g. Personal)
		/// </param>
		public CertificateSearchCriteria(string findValue, X509FindType findType, StoreLocation storeLocation, StoreName storeName)
		{
			// No value is checked here. The find value may be null or empty, and the search itself
			// is done by whoever uses these criteria.
			this.FindValue = findValue;
			this.FindType = findType;
			this.StoreLocation = storeLocation;
			this.StoreName = storeName;
		}
		#endregion

		#region Properties
		#region Internal
		/// <summary>
		/// Gets the value that we are going to find in the certificate store.
		/// </summary>
		public string FindValue { get; }

		/// <summary>
		/// Gets the type of the find operation.
		/// </summary>
		public X509FindType FindType { get; }

		/// <summary>
		/// Gets the certificate store location (e.g. LocalMachine).
		/// </summary>
		public StoreLocation StoreLocation { get; }

		/// <summary>
		/// Gets the certificate store name (e.g. Personal)
		/// </summary>
		public StoreName StoreName { get; }
		#endregion
		#endregion

		#region Methods
		#region Overrides
		/// <summary>
		/// Converts this object into a string representation.
		/// </summary>
		/// <returns>
		/// Returns a string representation of this object.
		/// </returns>
		public override string ToString()
		{
			// The enums appear by their names. The find value is printed as it stands, so whatever
			// it holds ends up in any log that uses this string.
			return string.Format("[Certificate Search Criteria: FindValue='{0}', FindType='{1}', StoreLocation='{2}', StoreName='{3}']", new object[]{this.FindValue, this.FindType, this.StoreLocation, this.StoreName});
		}
		#endregion
		#endregion
	}
}
