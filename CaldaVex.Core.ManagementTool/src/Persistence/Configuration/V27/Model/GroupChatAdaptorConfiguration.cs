/*
 * Holds the group chat adaptor settings: the server to connect to and how, add-in options,
 * directory lookup, SIP authentication and single sign-on. The constructor copies each argument
 * into a read-only property without checking it, so nulls, empty strings and out-of-range ports
 * are kept as given.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model
{
    internal sealed class GroupChatAdaptorConfiguration
    {
        #region Constructors

        public GroupChatAdaptorConfiguration(string ocsServerName,
            int? serverPort,
            OcsServerVersion? ocsServerVersion,
            TransportType? transportType,
            string lookupServerAddress,
            bool? areAddinsEnabled,
            IDictionary<string, string> addinRewriteRules,
            string ldapPath,
            bool? useResourceForest,
            SipAuthenticationProtocol? sipAuthenticationProtocol,
            bool? isSingleSignOnEnabled,
            CertificateSearchCriteria singleSignOnCertificate,
            int? ssoPort)
        {
            this.OcsServerName = ocsServerName;
            this.ServerPort = serverPort;
            this.OcsServerVersion = ocsServerVersion;
            this.TransportType = transportType;
            this.LookupServerAddress = lookupServerAddress;
            this.AreAddinsEnabled = areAddinsEnabled;
            // The dictionary is kept by reference, so changes the caller makes to it later show up
            // through AddinRewriteRules. Its shape matches what
            // StagingConfigurationValueParser.ParseAsDictionary returns.
            this.AddinRewriteRules = addinRewriteRules;
            this.LdapPath = ldapPath;
            this.UseResourceForest = useResourceForest;
            this.SipAuthenticationProtocol = sipAuthenticationProtocol;
            this.IsSingleSignOnEnabled = isSingleSignOnEnabled;
            // Only the criteria for finding the single sign-on certificate are stored, alongside
            // the separate IsSingleSignOnEnabled flag and SsoPort. Nothing here ties the three
            // together, so the certificate may be set while single sign-on is disabled.
            this.SingleSignOnCertificate = singleSignOnCertificate;
            this.SsoPort = ssoPort;
        }

        #endregion
        #region Public Methods

        public string OcsServerName { get; private set; }

        public int? ServerPort { get; private set; }

        public OcsServerVersion? OcsServerVersion { get; private set; }

        public TransportType? TransportType { get; private set; }

        public string LookupServerAddress { get; private set; }

        public bool? AreAddinsEnabled { get; private set; }

        public IDictionary<string, string> AddinRewriteRules { get; private set; }

        public string LdapPath { get; private set; }

        public bool? UseResourceForest { get; private set; }

        public SipAuthenticationProtocol? SipAuthenticationProtocol { get; private set; }

        public bool? IsSingleSignOnEnabled { get; private set; }

        public CertificateSearchCriteria SingleSignOnCertificate { get; private set; }

        public int? SsoPort { get; private set; }

        #endregion
    }
}
