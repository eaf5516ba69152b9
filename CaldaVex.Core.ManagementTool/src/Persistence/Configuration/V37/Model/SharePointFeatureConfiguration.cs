using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V37.Model
{
	/// <summary>
	/// Contains the configuration for the SharePoint feature.
	/// </summary>
	internal sealed class SharePointFeatureConfiguration
	{
		#region Constructors
		/// <summary>
		/// Creates a new instance of the <see cref="SharePointFeatureConfiguration"/> class.
		/// </summary>
		/// <param name="port">
		/// The port that the feature will be contained under.
		/// </param>
		/// <param name="singleSignOnCertificate">
		/// The certificate to use for single sign on.
		/// </param>
		/// <param name="authorizedHosts">
		/// The web service or other client hosts that are authorized to request tokens to sign in with the space.
		/// </param>
		public SharePointFeatureConfiguration(int? port,
			CertificateSearchCriteria singleSignOnCertificate,
			IEnumerable<string> authorizedHosts)
		{
			// The authorized hosts are stored by reference and are not copied. A sequence that
			// came from ParseAsCollection is already a list.
			this.Port = port;
			this.SingleSignOnCertificate = singleSignOnCertificate;
			this.AuthorizedHosts = authorizedHosts;
		}
		#endregion

		#region Properties
		#region Internal
		/// <summary>
		/// Gets the port that the feature will be contained under.
		/// </summary>
		public int? Port { get; private set; }

		/// <summary>
		/// Gets the SingleSignOnCertificate to use.
		/// </summary>
		public CertificateSearchCriteria SingleSignOnCertificate { get; private set; }

		/// <summary>
		/// Gets the web service client hosts that are authorized to request tokens to sign in with the space.
		/// </summary>
		public IEnumerable<string> AuthorizedHosts { get; private set; }
		#endregion
		#endregion
	}
}
