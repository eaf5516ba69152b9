namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V215.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the values of the SharePoint Feature configuration.
    /// Properties can potentially be null depending on whether or not they are stored in the configuration uploaded.
    /// Calling code will have to decide how to handle null properties e.g. when applying the values to another configuration or displaying them in the GUI.
    /// </summary>
    internal sealed class SharePointFeatureConfiguration
    {
        /// <summary>
        /// Null means a setting was absent. AuthorizedHosts is stored by reference and is not
        /// copied.
        /// </summary>
        public SharePointFeatureConfiguration(int? port, CertificateSearchCriteria singleSignOnCertificate, IEnumerable<string> authorizedHosts)
        {
            this.Port = port;
            this.SingleSignOnCertificate = singleSignOnCertificate;
            this.AuthorizedHosts = authorizedHosts;
        }

        /// <summary>
        /// Gets the port the SharePoint feature is listening on.
        /// </summary>
        public int? Port { get; private set; }

        /// <summary>
        /// Gets the x509 certificate used by the SharePoint feature for Single Sign On (SSO) from CaldaVex, remote disconnection and ADM.
        /// </summary>
        public CertificateSearchCriteria SingleSignOnCertificate { get; private set; }

        /// <summary>
        /// Gets the authoriseHosts. This is the list of hostnames where SharePoint is running.
        /// </summary>
        public IEnumerable<string> AuthorizedHosts { get; private set; }
    }
}
