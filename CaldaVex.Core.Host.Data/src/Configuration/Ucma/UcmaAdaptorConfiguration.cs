namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the UCMA adaptor configuration.
    /// </summary>
    public class UcmaAdaptorConfiguration : IReadOnlyUcmaAdaptorConfiguration
    {
        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether auto-provisioning is enabled.
        /// </summary>
        public bool IsAutoProvisioningEnabled { get; set; }

        /// <summary>
        /// Gets or sets the auto-provisioning application identifier.
        /// </summary>
        public string AutoProvisioningApplicationId { get; set; }

        /// <summary>
        /// Gets or sets the server version.
        /// </summary>
        public UcmaServerVersion ServerVersion { get; set; }

        /// <summary>
        /// Gets or sets the server name (FQDN).
        /// </summary>
        public string ServerName { get; set; }

        /// <summary>
        /// Gets or sets the server port (outbound), i.e. 5061
        /// </summary>
        public int ServerPort { get; set; }

        /// <summary>
        /// Gets or sets the server port (inbound).
        /// </summary>
        /// <value>
        /// The server port (inbound).
        /// </value>
        public int ListenPort { get; set; }

        /// <summary>
        /// Gets or sets the certificate thumbprint.
        /// </summary>
        public string CertificateThumbprint { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether group chat auto-provisioning is enabled or not.
        /// </summary>
        /// <value>
        /// The group chat auto-provisioning is enabled flag.
        /// </value>
        public bool IsGroupChatAutoProvisioningEnabled { get; set; }

        /// <summary>
        /// Gets or sets the Lync/Skype for Business group chat look-up server address.
        /// </summary>
        public string LookupServerAddress { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether multiple group chat pools are enabled or not.
        /// </summary>
        public bool UseMultipleGroupChatPools { get; set; }

        /// <summary>
        /// Gets or sets the group chat pool addresses.
        /// </summary>
        public IEnumerable<string> GroupChatPoolAddresses { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ActiveDirectory autodiscover is enabled or not.
        /// </summary>
        public bool IsActiveDirectoryAutodiscoveryEnabled { get; set; }

        /// <summary>
        /// Gets or sets the Active Directory forest name.
        /// </summary>
        public string ActiveDirectoryForestName { get; set; }

        /// <summary>
        /// Gets or sets the Active Directory server name.
        /// </summary>
        public string ActiveDirectoryServerName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not to use the default Active Directory port (389).
        /// </summary>
        public bool UseDefaultActiveDirectoryServerPort { get; set; }

        /// <summary>
        /// Gets or sets the Active Directory server port, i.e. 389
        /// </summary>
        public int ActiveDirectoryServerPort { get; set; }

        /// <summary>
        /// Gets or sets the Active Directory timeout.
        /// </summary>
        public TimeSpan ActiveDirectoryTimeout { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use the default Active Directory naming context.
        /// </summary>
        public bool UseDefaultActiveDirectoryNamingContext { get; set; }

        /// <summary>
        /// Gets or sets the Active Directory naming context.
        /// </summary>
        public string ActiveDirectoryNamingContext { get; set; }

        /// <summary>
        /// Gets or sets the Active Directory search filter template, i.e. (&(objectClass=user)(sAMAccountName={0}))
        /// </summary>
        public string ActiveDirectorySearchFilterTemplate { get; set; }

        /// <summary>
        /// Gets or sets the Active Directory default domain.
        /// </summary>
        /// <value>
        /// The Active Directory default domain.
        /// </value>
        public string ActiveDirectoryDefaultDomain { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not to validate user credentials based on group membership.
        /// </summary>
        public bool IsActiveDirectoryRestrictByGroupMembershipEnabled { get; set; }

        /// <summary>
        /// Gets or sets the distinguished name of the Active Directory group to which users must belong in order to use CaldaVex.
        /// </summary>
        public string ActiveDirectoryRestrictedGroupDistinguishedName { get; set; }

        /// <summary>
        /// Gets or sets the path to the local preferences repository directory.
        /// </summary>
        /// <value>
        /// The path to the local preferences repository directory.
        /// </value>
        public string LocalPreferencesRepositoryDirectory { get; set; }

        /// <summary>
        /// Gets or sets the local server hostname.
        /// </summary>
        public string LocalServerHostname { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not to connect to the server using the untrusted connection.
        /// </summary>
        /// <value>
        /// Boolean value indicating whether to connect to the server using the untrusted connection.
        /// </value>
        public bool UseUntrustedConnection { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not to disable the transport security layer over an untrusted connection.
        /// </summary>
        /// <value>
        /// Boolean value indicating whether to disable the transport security layer over an untrusted connection.
        /// </value>
        public bool IsUntrustedConnectionTransportSecurityDisabled { get; set; }

        /// <summary>
        /// Gets or sets the untrusted connection authentication protocol.
        /// </summary>
        /// <value>
        /// The authentication protocol to use.
        /// </value>
        public SipAuthenticationProtocols UntrustedConnectionAuthenticationProtocol { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not conversation history saving is enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether or not conversation history saving is enabled.
        /// </value>
        public bool IsConversationHistorySavingEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not conversation history loading is enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether or not conversation history loading is enabled.
        /// </value>
        public bool IsConversationHistoryLoadingEnabled { get; set; }

        /// <summary>
        /// Gets or sets the path to the custom preferences repository directory.
        /// </summary>
        /// <value>
        /// The path to the custom preferences repository directory.
        /// </value>
        public string CustomPreferencesRepositoryDirectory { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Exchange Web Services autodiscover is enabled or not.
        /// </summary>
        public bool IsExchangeWebServicesAutodiscoveryEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use default Exchange autodiscover URLs or not.
        /// </summary>
        public bool UseDefaultExchangeAutodiscoverUrls { get; set; }

        /// <summary>
        /// Gets or sets the Exchange autodiscover URLs.
        /// </summary>
        public IEnumerable<string> ExchangeAutodiscoverUrls { get; set; }

        /// <summary>
        /// Gets or sets the Exchange Web Services URL.
        /// </summary>
        /// <value>
        /// The Exchange Web Services URL.
        /// </value>
        public string ExchangeWebServicesUrl { get; set; }

        /// <summary>
        /// Gets or sets the path to the private file transfer cache directory.
        /// </summary>
        /// <value>
        /// The path to the the private file transfer cache directory.
        /// </value>
        public string PrivateFileTransferCacheDirectory { get; set; }

        /// <summary>
        /// Gets or sets the session system idle timeout.
        /// </summary>
        /// <value>
        /// The system idle timeout.
        /// </value>
        public TimeSpan IdleSessionTimeout { get; set; }

        /// <summary>
        /// Gets or sets the session away timeout.
        /// </summary>
        /// <value>
        /// The away timeout.
        /// </value>
        public TimeSpan AwaySessionTimeout { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether incoming conversations should be declined when away.
        /// </summary>
        /// <value>
        /// A value indicating whether incoming conversations should be declined when away.
        /// </value>
        public bool DeclineIncomingConversationsWhileAway { get; set; }

        #endregion Properties
    }
}
