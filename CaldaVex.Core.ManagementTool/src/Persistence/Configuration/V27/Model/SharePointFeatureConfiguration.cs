/*
 * Holds the SharePoint feature settings: a port, the criteria for finding its single sign-on
 * certificate, and the hosts it authorizes. Values are stored as passed, and AuthorizedHosts keeps
 * the caller's sequence by reference, matching what
 * StagingConfigurationValueParser.ParseAsCollection returns.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model
{
    internal sealed class SharePointFeatureConfiguration
    {
        #region Constructors

        public SharePointFeatureConfiguration(int? port,
            CertificateSearchCriteria singleSignOnCertificate, 
            IEnumerable<string> authorizedHosts)
        {
            this.Port = port;
            this.SingleSignOnCertificate = singleSignOnCertificate;
            this.AuthorizedHosts = authorizedHosts;
        }

        #endregion
        #region Public Methods

        public int? Port { get; private set; }

        public CertificateSearchCriteria SingleSignOnCertificate { get; private set; }

        public IEnumerable<string> AuthorizedHosts { get; private set; }

        #endregion
    }
}
