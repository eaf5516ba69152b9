/*
 * Immutable holder for the SharePoint feature's port, single sign-on certificate criteria and
 * authorized host list; the host sequence is stored as given, not copied, and the port may be
 * null.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26.Model
{
	internal sealed class SharePointFeatureConfiguration
	{
		public SharePointFeatureConfiguration(int? port, CertificateSearchCriteria singleSignOnCertificate,
			IEnumerable<string> authorizedHosts)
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
