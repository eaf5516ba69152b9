/*
 * Immutable holder for the group chat adaptor settings: server connection, add-ins, directory
 * lookup, SIP authentication and single sign-on. Value-type settings are nullable so an unset one
 * stays null, and only the constructor assigns the properties.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26.Model
{
	internal sealed class GroupChatAdaptorConfiguration
	{
		/// <summary>
		/// serverPort and ssoPort are both int? and far apart in the list; swapping them, or any of
		/// the several string arguments, compiles without error.
		/// </summary>
		public GroupChatAdaptorConfiguration(string ocsServerName, int? serverPort, OcsServerVersion? ocsServerVersion,
			TransportType? transportType, string lookupServerAddress, bool? areAddinsEnabled,
			IDictionary<string, string> addinRewriteRules, string ldapPath, bool? useResourceForest,
			SipAuthenticationProtocol? sipAuthenticationProtocol, bool? isSingleSignOnEnabled,
			CertificateSearchCriteria singleSignOnCertificate, int? ssoPort)
		{
			this.OcsServerName = ocsServerName;
			this.ServerPort = serverPort;
			this.OcsServerVersion = ocsServerVersion;
			this.TransportType = transportType;
			this.LookupServerAddress = lookupServerAddress;
			this.AreAddinsEnabled = areAddinsEnabled;
			// The dictionary is stored by reference, not copied, so later changes by whoever built
			// it show through this otherwise immutable object.
			this.AddinRewriteRules = addinRewriteRules;
			this.LdapPath = ldapPath;
			this.UseResourceForest = useResourceForest;
			this.SipAuthenticationProtocol = sipAuthenticationProtocol;
			this.IsSingleSignOnEnabled = isSingleSignOnEnabled;
			this.SingleSignOnCertificate = singleSignOnCertificate;
			this.SsoPort = ssoPort;
		}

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

		/// <summary>
		/// Held separately from SingleSignOnCertificate; nothing here ties the flag to the
		/// certificate being present, so either may be set without the other.
		/// </summary>
		public bool? IsSingleSignOnEnabled { get; private set; }

		public CertificateSearchCriteria SingleSignOnCertificate { get; private set; }

		public int? SsoPort { get; private set; }
	}
}
