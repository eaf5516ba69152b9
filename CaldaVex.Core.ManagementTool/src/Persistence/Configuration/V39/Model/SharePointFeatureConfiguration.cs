/*
 * Holds the SharePoint feature settings: a nullable port, a single sign-on certificate lookup and
 * the authorised host names. The constructor assigns each as given.
 */
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model
{
    internal sealed class SharePointFeatureConfiguration
    {
        #region Construction

        public SharePointFeatureConfiguration(Int32? port, CertificateSearchCriteria singleSignOnCertificate, IEnumerable<String> authorizedHosts)
        {
            Port = port;
            SingleSignOnCertificate = singleSignOnCertificate;
            AuthorizedHosts = authorizedHosts;
        }

        #endregion

        #region Mandatory Properties

        public Int32? Port
        {
            get;
            private set;
        }

        public CertificateSearchCriteria SingleSignOnCertificate
        {
            get;
            private set;
        }

        /// <summary>
        /// Holds the caller's sequence reference, so a lazy query is re-evaluated on each
        /// enumeration, and a null value throws when enumerated.
        /// </summary>
        public IEnumerable<String> AuthorizedHosts
        {
            get;
            private set;
        }

        #endregion
    }
}
