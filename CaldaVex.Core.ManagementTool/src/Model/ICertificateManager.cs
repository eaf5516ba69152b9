using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	///     Describes a facility for managing TLS server certificates.
	/// </summary>
	internal interface ICertificateManager
	{
		/// <summary>
		///     Gets all known X509 certificates that have a supported key type...
		/// </summary>
		/// <returns>
		///     A sequence of <see cref="ICertificate" /> describing X509 certificates installed on the machine.
		/// </returns>
		IEnumerable<ICertificate> GetAllPersonalCertificates();

		/// <summary>
		///     Gets the certificate that matches the search criteria provided by <paramref name="findType" />,
		///     <paramref name="findValue" />, <paramref name="storeLocation" />, and <paramref name="storeName" /> or
		///     <c>null</c>
		///     if a matching certificate could not be found in the certificate store provided by <paramref name="storeLocation" />
		///     and
		///     <paramref name="storeName" />.
		/// </summary>
		/// <param name="findType">Specifies the type of search to perform.</param>
		/// <param name="findValue">The certificate value to search for matching certificates based on the search type.</param>
		/// <param name="storeName">The certificate store to find the certificate in.</param>
		/// <param name="storeLocation">The certificate location to find the certificate in. Typically local machine.</param>
		/// <returns>
		///     The X509 certificate that matched the search criteria provided by <paramref name="findType" />,
		///     <paramref name="findValue" />, <paramref name="storeLocation" />, and <paramref name="storeName" /> or
		///     <c>null</c>
		///     if a matching certificate could not be found in the certificate store provided by <paramref name="storeLocation" />
		///     and
		///     <paramref name="storeName" />.
		/// </returns>
		ICertificate GetCertificate( X509FindType findType, string findValue, StoreName storeName, StoreLocation storeLocation );

		/// <summary>
		///     Determines if the supplied Windows account has full access rights to the private key of the supplied
		///     <see cref="ICertificate" />.
		/// </summary>
		/// <param name="certificate">The certificate to check.</param>
		/// <param name="account">The account to check for private key permissions.</param>
		/// <returns><c>true</c> if full access rights exist, otherwise <c>false</c>.</returns>
		/// <exception cref="AssertionException"><paramref name="certificate" /> or <paramref name="account" /> is <c>null</c>.</exception>
		/// <exception cref="CertificateAccessRightsException">The type of private key is not supported for retrieving access rights.</exception>
		bool HasFullAccessRightsToPrivateKey( ICertificate certificate, IWindowsAccount account );

		/// <summary>
		///     Grants full access rights to the private key of the supplied <see cref="ICertificate" /> for the specified Windows
		///     account.
		/// </summary>
		/// <param name="certificate">The certificate for which to grant permissions access permissions.</param>
		/// <param name="account">The account to add private key permissions.</param>
		/// <exception cref="AssertionException"><paramref name="certificate" /> or <paramref name="account" /> is <c>null</c>.</exception>
		void GrantFullAccessRightsToPrivateKey( ICertificate certificate, IWindowsAccount account );
	}
}
