/*
 * Holds the SharePoint feature settings: a nullable port, the certificate lookup used for single
 * sign-on, and the authorized hosts. The hosts are a string sequence like the one
 * ParseAsCollection returns from a comma-separated value.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model
{
	internal sealed class SharePointFeatureConfiguration
	{
		public SharePointFeatureConfiguration(int? port, CertificateSearchCriteria singleSignOnCertificate, IEnumerable<string> authorizedHosts)
		{
			this.Port = port;
			this.SingleSignOnCertificate = singleSignOnCertificate;
			this.AuthorizedHosts = authorizedHosts;
		}

		public int? Port { get; private set; }

		public CertificateSearchCriteria SingleSignOnCertificate { get; private set; }

		public IEnumerable<string> AuthorizedHosts { get; private set; }
	}
}
