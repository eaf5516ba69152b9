namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V161.Model
{
    /// <summary>
    /// The UcmaAdaptorConfiguration encapsulates Core Host UCMA group chat adaptor configuration.
    /// </summary>
    internal sealed class UcmaAdaptorConfiguration
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="UcmaAdaptorConfiguration"/> class.
        /// </summary>
        /// <param name="isAutoProvisioningEnabled">
        /// A value indicating whether the UCMA adaptor tries to automatically provision itself as a resource on the Lync server.
        /// </param>
        /// <param name="autoProvisioningApplicationId">
        /// The value of the "msRTCSIP-ApplicationId" attribute defined on the SCP object in Active Directory.
        /// </param>
        /// <param name="serverVersion">
        /// The version of the Lync server.
        /// </param>
        /// <param name="serverName">
        /// The FQDN of the Lync server or Lync Server Standard Edition Front End server.
        /// </param>
        /// <param name="serverPort">
        /// The port number of the Lync server or Lync Server Standard Edition Front End server.
        /// </param>
        /// <param name="listenPort">
        /// The TCP port to listen for incoming connections from the Lync server.
        /// </param>
        /// <param name="certificate">
        /// The search criteria for the X509 certificate to use.
        /// </param>
        /// <param name="isGroupChatAutoProvisioningEnabled">
        /// A value indicating whether the UCMA adaptor tries to automatically provision a multiparty ChatRoom on the Lync server.
        /// </param>
        /// <param name="lookupServerAddress">
        /// The FQDN of the Lync server or Lync Server Standard Edition Front End server.
        /// </param>
        /// <param name="isActiveDirectoryAutodiscoveryEnabled">
        /// A value indicating whether the UCMA adaptor uses the machine's Active Directory membership to determine the forest name, 
        /// domain name and/or site name.
        /// </param>
        /// <param name="activeDirectoryForestName">
        /// The FQDN of the Active Directory Forest.
        /// </param>
        /// <param name="activeDirectoryServerName">
        /// The FQDN of the Active Directory Server.
        /// </param>
        /// <param name="useDefaultActiveDirectoryServerPort">
        /// A value indicating whether the Core Host should use the default Active Directory server port.
        /// </param>
        /// <param name="activeDirectoryServerPort">
        /// The TCP port on the  Active Directory Server.
        /// </param>
        /// <param name="useDefaultActiveDirectoryNamingContext">
        /// A value indicating whether the Core Host should use the associated Domain Controller's default naming context.
        /// </param>
        /// <param name="activeDirectoryNamingContext">
        /// The DN of the Active Directory Domain Controller where access control entries were sent.
        /// </param>
        /// <param name="activeDirectorySearchFilter">
        /// The object class or object category for the Core Host to search for in Active Directory.
        /// </param>
        /// <param name="activeDirectoryDefaultDomain">
        /// The Active Directory default domain.
        /// </param>
        /// <param name="isActiveDirectoryRestrictByGroupEnabled">
        /// A value indicating whether the Core Host should only respond to connections from groups in Active Directory.
        /// </param>
        /// <param name="activeDirectoryRestrictedGroupDistinguishedName">
        /// The DN of the Active Directory group to which the Core Host should only allow connections from.
        /// </param>
        /// <param name="localPreferencesRepositoryDirectory">
        /// The directory used to store sign-in and chat preferences.
        /// </param>
        /// <param name="isDebugEnabled">
        /// A value indicating whether to invoke the SDK in debug mode.
        /// </param>
        /// <param name="isDebugTransportSecure">
        /// A value indicating whether to use encryption.
        /// </param>
        /// <param name="debugAuthenticationProtocol">
        /// The authentication protocol.
        /// </param>
        /// <param name="groupChatSdkLoggingEnabled">
        /// A value indicating whether to use logging.
        /// </param>
        public UcmaAdaptorConfiguration(bool? isAutoProvisioningEnabled, string autoProvisioningApplicationId, UcmaServerVersion? serverVersion, string serverName, int? serverPort, int? listenPort, CertificateSearchCriteria certificate, bool? isGroupChatAutoProvisioningEnabled, string lookupServerAddress, bool? isActiveDirectoryAutodiscoveryEnabled, string activeDirectoryForestName, string activeDirectoryServerName, bool? useDefaultActiveDirectoryServerPort, int? activeDirectoryServerPort, bool? useDefaultActiveDirectoryNamingContext, string activeDirectoryNamingContext, string activeDirectorySearchFilter, string activeDirectoryDefaultDomain, bool? isActiveDirectoryRestrictByGroupEnabled, string activeDirectoryRestrictedGroupDistinguishedName, string localPreferencesRepositoryDirectory, bool? isDebugEnabled, bool? isDebugTransportSecure, SipAuthenticationProtocol? debugAuthenticationProtocol, bool? groupChatSdkLoggingEnabled)
        {
            // These are assigned in the same order as the parameters. The string parameters come
            // one after another, so swapping two of them at the call site would still compile.
            this.IsAutoProvisioningEnabled = isAutoProvisioningEnabled;
            this.AutoProvisioningApplicationId = autoProvisioningApplicationId;
            this.ServerVersion = serverVersion;
            this.ServerName = serverName;
            this.ServerPort = serverPort;
            this.ListenPort = listenPort;
            this.Certificate = certificate;
            this.IsGroupChatAutoProvisioningEnabled = isGroupChatAutoProvisioningEnabled;
            this.LookupServerAddress = lookupServerAddress;
            this.IsActiveDirectoryAutodiscoveryEnabled = isActiveDirectoryAutodiscoveryEnabled;
            this.ActiveDirectoryForestName = activeDirectoryForestName;
            this.ActiveDirectoryServerName = activeDirectoryServerName;
            // When this flag is true, the explicit ActiveDirectoryServerPort is presumably
            // ignored. Both values are kept either way, so a port can survive a change of the
            // flag.
            this.UseDefaultActiveDirectoryServerPort = useDefaultActiveDirectoryServerPort;
            this.ActiveDirectoryServerPort = activeDirectoryServerPort;
            // This pairs with ActiveDirectoryNamingContext in the same way as the server port flag
            // pairs with its port. Both values are stored regardless of the flag.
            this.UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
            this.ActiveDirectoryNamingContext = activeDirectoryNamingContext;
            this.ActiveDirectorySearchFilter = activeDirectorySearchFilter;
            this.ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
            // The parameter is named isActiveDirectoryRestrictByGroupEnabled but sets
            // IsActiveDirectoryRestrictByGroupMembershipEnabled. Keep the two names linked when
            // renaming.
            this.IsActiveDirectoryRestrictByGroupMembershipEnabled = isActiveDirectoryRestrictByGroupEnabled;
            // This distinguished name is stored even when the restriction flag is false or null.
            this.ActiveDirectoryRestrictedGroupDistinguishedName = activeDirectoryRestrictedGroupDistinguishedName;
            this.LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
            this.IsDebugEnabled = isDebugEnabled;
            this.IsDebugTransportSecure = isDebugTransportSecure;
            // This protocol is stored whatever the value of IsDebugEnabled.
            this.DebugAuthenticationProtocol = debugAuthenticationProtocol;
            this.GroupChatSdkLoggingEnabled = groupChatSdkLoggingEnabled;
        }

        /// <summary>
        /// Gets a value indicating whether the UCMA adaptor tries to automatically provision itself as a resource on the Lync server.
        /// </summary>
        public bool? IsAutoProvisioningEnabled
        {
            get; private set;
        }

        /// <summary>
        /// Gets the value of the "msRTCSIP-ApplicationId" attribute defined on the SCP object in Active Directory.
        /// </summary>
        public string AutoProvisioningApplicationId
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether to enable the UCMA group chat adaptor SDK logging.
        /// </summary>
        public bool? GroupChatSdkLoggingEnabled
        {
            get; private set;
        }

        /// <summary>
        /// Gets the version of the Lync server.
        /// </summary>
        public UcmaServerVersion? ServerVersion
        {
            get; private set;
        }

        /// <summary>
        /// Gets the FQDN of the Lync server or Lync Server Standard Edition Front End server.
        /// </summary>
        public string ServerName
        {
            get; private set;
        }

        /// <summary>
        /// Gets the port number of the Lync server or Lync Server Standard Edition Front End server.
        /// </summary>
        public int? ServerPort
        {
            get; private set;
        }

        /// <summary>
        /// Gets the TCP port to listen for incoming connections from the Lync server.
        /// </summary>
        public int? ListenPort
        {
            get; private set;
        }

        /// <summary>
        /// Gets the search criteria for the SSL certificate to use.
        /// </summary>
        public CertificateSearchCriteria Certificate
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether the UCMA adaptor should automatically create a group chat if it does not already exist on the Lync server.
        /// </summary>
        public bool? IsGroupChatAutoProvisioningEnabled
        {
            get; private set;
        }

        /// <summary>
        /// Gets the FQDN of the Lync server or Lync Server Standard Edition Front End server.
        /// </summary>
        public string LookupServerAddress
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether the UCMA adaptor uses the machine's Active Directory membership to determine the forest name, 
        /// domain name and/or site name.
        /// </summary>
        public bool? IsActiveDirectoryAutodiscoveryEnabled
        {
            get; private set;
        }

        /// <summary>
        /// Gets the FQDN of the Active Directory Forest.
        /// </summary>
        public string ActiveDirectoryForestName
        {
            get; private set;
        }

        /// <summary>
        /// Gets the FQDN of the Active Directory Server.
        /// </summary>
        public string ActiveDirectoryServerName
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether the Core Host should use the default Active Directory server port.
        /// </summary>
        public bool? UseDefaultActiveDirectoryServerPort
        {
            get; private set;
        }

        /// <summary>
        /// Gets the TCP port on the Active Directory Server.
        /// </summary>
        public int? ActiveDirectoryServerPort
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether the Core Host should use the associated Domain 
        /// Controller's default naming context.
        /// </summary>
        public bool? UseDefaultActiveDirectoryNamingContext
        {
            get; private set;
        }

        /// <summary>
        /// Gets the DN of the Active Directory Domain Controller where access control entries were sent.
        /// </summary>
        public string ActiveDirectoryNamingContext
        {
            get; private set;
        }

        /// <summary>
        /// Gets the object class or object category for the Core Host to search for in Active Directory.
        /// </summary>
        public string ActiveDirectorySearchFilter
        {
            get; private set;
        }

        /// <summary>
        /// Gets the Active Directory default domain.
        /// </summary>
        public string ActiveDirectoryDefaultDomain
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether the Core Host should only respond to connections from groups in Active Directory.
        /// </summary>
        public bool? IsActiveDirectoryRestrictByGroupMembershipEnabled
        {
            get; private set;
        }

        /// <summary>
        /// Gets the DN of the Active Directory group to which the Core Host should only allow connections from.
        /// </summary>
        public string ActiveDirectoryRestrictedGroupDistinguishedName
        {
            get; private set;
        }

        /// <summary>
        /// Gets the directory used to store sign-in and chat preferences.
        /// </summary>
        public string LocalPreferencesRepositoryDirectory
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether to invoke the SDK in debug mode.
        /// </summary>
        public bool? IsDebugEnabled
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether to use secure transport when invoking the SDK.
        /// </summary>
        public bool? IsDebugTransportSecure
        {
            get; private set;
        }

        /// <summary>
        /// Gets the authentication protocol to use when invoking the SDK.
        /// </summary>
        public SipAuthenticationProtocol? DebugAuthenticationProtocol
        {
            get; private set;
        }
    }
}
