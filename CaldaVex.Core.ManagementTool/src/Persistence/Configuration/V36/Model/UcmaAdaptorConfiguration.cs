namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V36.Model {
    /// <summary>
    /// Contains the saved staging configuration settings relating to the UCMA Adaptor.
    /// </summary>
    internal sealed class UcmaAdaptorConfiguration {
        /// <summary>
        /// Initialises a new instance of the <see cref="UcmaAdaptorConfiguration"/> class.
        /// </summary>
        /// <param name="isAutoProvisioningEnabled">Whether UCMA one-to-one auto-provisioning is enabled.</param>
        /// <param name="autoProvisioningApplicationId">The UCMA application ID.</param>
        /// <param name="serverVersion">The version of Lync 2013 or 2010.</param>
        /// <param name="serverName">The host name or IP address of the Lync mediation server running Lync 2013/2010. Alternatively Front End Servers can be specified.</param>
        /// <param name="serverPort">The listening port of the Lync mediation server. The Lync mediation server handles communications with UCMA on behalf of the Lync Front End Servers.</param>
        /// <param name="listenPort">The TCP port that UCMA will listen on.</param>
        /// <param name="certificate">The certificate.</param>
        /// <param name="isGroupChatAutoProvisioningEnabled">Whether UCMA group chat auto-provisioning is enabled.</param>
        /// <param name="lookupServerAddress">The address of the lookup server used when interacting with Lync/Skype.</param>
        /// <param name="isActiveDirectoryAutodiscoveryEnabled">Whether UCMA Active Directory should be used to auto-discover subscribable resources.</param>
        /// <param name="activeDirectoryForestName">The Active Directory forest name.</param>
        /// <param name="activeDirectoryServerName">The Active Directory server name.</param>
        /// <param name="useDefaultActiveDirectoryServerPort">Use 389 for plaintext or 636 for encryption.</param>
        /// <param name="activeDirectoryServerPort">Port to communicate with the Active Directory server for subscriber details.</param>
        /// <param name="useDefaultActiveDirectoryNamingContext">Whether to use the DefaultNamingContext attribute of the root object on the Active Directory server.</param>
        /// <param name="activeDirectoryNamingContext">The naming context of the directory.</param>
        /// <param name="allowMultipleActiveDirectoryLogOnForests">Whether to allow subscribable resources to be used from any forest.</param>
        /// <param name="activeDirectorySearchFilter">The LDAP query to perform when searching for users in Active Directory.</param>
        /// <param name="activeDirectoryDefaultDomain">The Active Directory domain.</param>
        /// <param name="localPreferencesRepositoryDirectory">Local preferences repository directory.</param>
        /// <param name="isDebugEnabled">Whether to apply debug transport configuration.</param>
        /// <param name="debugTransportType">The debug transport type.</param>
        /// <param name="debugAuthenticationProtocol">The debug authentication protocol.</param>
        /// <param name="groupChatSdkLoggingEnabled"><c>True</c> if SDK logging for group chat is enabled, <c>false</c> otherwise.</param>
        public UcmaAdaptorConfiguration(bool? isAutoProvisioningEnabled              ,
                                        string autoProvisioningApplicationId               ,
                                        UcmaServerVersion? serverVersion             ,
                                        string serverName                            ,
                                        int? serverPort                              ,
                                        int? listenPort                              ,
                                        CertificateSearchCriteria certificate        ,
                                        bool? isGroupChatAutoProvisioningEnabled     ,
                                        string lookupServerAddress                   ,
                                        bool? isActiveDirectoryAutodiscoveryEnabled  ,
                                        string activeDirectoryForestName             ,
                                        string activeDirectoryServerName             ,
                                        bool? useDefaultActiveDirectoryServerPort    ,
                                        int? activeDirectoryServerPort               ,
                                        bool? useDefaultActiveDirectoryNamingContext ,
                                        string activeDirectoryNamingContext                ,
                                        bool? allowMultipleActiveDirectoryLogOnForests     ,
                                        string activeDirectorySearchFilter                 ,
                                        string activeDirectoryDefaultDomain                ,
                                        string localPreferencesRepositoryDirectory   ,
                                        bool? isDebugEnabled                         ,
                                        TransportType? debugTransportType            ,
                                        SipAuthenticationProtocol? debugAuthenticationProtocol
                                        , bool? groupChatSdkLoggingEnabled) {
            // Every argument is stored unchanged, in the same order as the parameter list. A null
            // value means the setting was absent from the file.
            this.IsAutoProvisioningEnabled = isAutoProvisioningEnabled;
            this.AutoProvisioningApplicationId = autoProvisioningApplicationId;
            // The property documentation states that the server version cannot change once a site
            // has been provisioned.
            this.ServerVersion = serverVersion;
            this.ServerName = serverName;
            this.ServerPort = serverPort;
            // ServerPort is the port the Lync server listens on. ListenPort is the port UCMA
            // itself listens on. These are two different ports.
            this.ListenPort  = listenPort;
            this.Certificate = certificate;
            this.IsGroupChatAutoProvisioningEnabled = isGroupChatAutoProvisioningEnabled;
            this.LookupServerAddress = lookupServerAddress;
            this.IsActiveDirectoryAutodiscoveryEnabled  = isActiveDirectoryAutodiscoveryEnabled;
            this.ActiveDirectoryForestName = activeDirectoryForestName;
            this.ActiveDirectoryServerName = activeDirectoryServerName;
            // When the default-port flag is true, the documentation names 389 as the port. In that
            // case ActiveDirectoryServerPort is the value that is overridden.
            this.UseDefaultActiveDirectoryServerPort = useDefaultActiveDirectoryServerPort;
            this.ActiveDirectoryServerPort = activeDirectoryServerPort;
            // When the default-naming-context flag is true, the RootDSE DefaultNamingContext is
            // used in place of ActiveDirectoryNamingContext.
            this.UseDefaultActiveDirectoryNamingContext = useDefaultActiveDirectoryNamingContext;
            this.ActiveDirectoryNamingContext = activeDirectoryNamingContext;
            this.AllowMultipleActiveDirectoryLogOnForests = allowMultipleActiveDirectoryLogOnForests;
            this.ActiveDirectorySearchFilter = activeDirectorySearchFilter;
            this.ActiveDirectoryDefaultDomain = activeDirectoryDefaultDomain;
            this.LocalPreferencesRepositoryDirectory = localPreferencesRepositoryDirectory;
            // The debug transport and the debug authentication protocol only apply when
            // IsDebugEnabled is true.
            this.IsDebugEnabled = isDebugEnabled;
            this.DebugTransportType = debugTransportType;
            this.DebugAuthenticationProtocol = debugAuthenticationProtocol;
            // The group chat SDK logging flag is the last parameter of the constructor. It is
            // declared separately from the debug settings.
            this.GroupChatSdkLoggingEnabled = groupChatSdkLoggingEnabled;
        }

        /// <summary>
        /// Gets a value indicating whether UCMA should automatically provision a new application within the Lync 2013/2010 system.
        /// </summary>
        /// <value>
        /// <c>true</c> if UCMA should automatically provision a new application within the Lync system; otherwise <c>false</c>.
        /// </value>
        public bool? IsAutoProvisioningEnabled { get; private set; }

        /// <summary>
        /// Gets the identifier of the application auto-provisioned by UCMA within the Lync 2013/2010 system.
        /// </summary>
        public string AutoProvisioningApplicationId { get; private set; }

        /// <summary>
        /// <c>true</c> if SDK logging for group chat is enabled, <c>false</c> otherwise.
        /// </summary>
        public bool? GroupChatSdkLoggingEnabled { get; private set; }

        /// <summary>
        /// Gets the version of UCMA that should be used.
        /// </summary>
        /// <remarks>
        /// This property cannot be changed once a site has been provisioned.
        /// </remarks>
        /// <value>
        /// The version of UCMA that should be used.  Either version 4.0 - used for Lync 2010 or version 5.0 - used for Lync 2013
        /// </value>
        public UcmaServerVersion? ServerVersion { get; private set; }
        
        /// <summary>
        /// Gets the hostname or IP address of the Lync 2013/2010 server.
        /// </summary>
        public string ServerName { get; private set; }

        /// <summary>
        /// Gets the port that the Lync 2013/2010 mediation server is listening on for connections from UCMA.
        /// </summary>
        public int? ServerPort { get; private set; }

        /// <summary>
        /// Gets the TCP port UCMA listens to for commands from Lync 2013/2010.
        /// </summary>
        public int? ListenPort { get; private set; }

        /// <summary>
        /// Gets the certificate that UCMA uses to secure protocol communications with Lync 2013/2010.
        /// </summary>
        public CertificateSearchCriteria Certificate { get; private set; }

        /// <summary>
        /// Gets a value indicating whether UCMA should automatically provision new group chat rooms within the Lync 2013 system.
        /// </summary>
        /// <value>
        /// <c>true</c> if UCMA should automatically provision a new non-persistent chat rooms within the Lync system; otherwise <c>false</c>.
        /// </value>
        public bool? IsGroupChatAutoProvisioningEnabled { get; private set; }
        
        /// <summary>
        /// Gets the address of the lookup server UCMA uses when interacting with Lync 2013/2010.
        /// </summary>
        public string LookupServerAddress { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Active Directory auto-discovery is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if Active Directory auto-discovery is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool? IsActiveDirectoryAutodiscoveryEnabled { get; private set; }

        /// <summary>
        /// Gets the Active Directory forest containing the domain to query for log-on credentials subscriber details on the Active Directory server.
        /// </summary>
        public string ActiveDirectoryForestName { get; private set; }

        /// <summary>
        /// Gets the Active Directory hostname or IP address of the server containing the forest and domain to query for log-on credentials subscriber details.
        /// The server must be running either Active Directory Lightweight Directory Services (AD LDS), or Active Directory running Lightweight Directory Services (AD DS).
        /// Shared user names are not supported on Active Directory LightWeight Directory Services (AD LDS).
        /// </summary>
        public string ActiveDirectoryServerName { get; private set; }

        /// <summary>
        /// Gets a value indicating whether default ports should be used to communicate with the Active Directory server for log-on credentials subscriber details.
        /// </summary>
        /// <value>
        /// If <c>true</c>, port 389 will be used to communicate with the AD server.
        /// </value>
        public bool? UseDefaultActiveDirectoryServerPort { get; private set; }

        /// <summary>
        /// Gets the port to communicate with the Active Directory server for log-on credentials subscriber details.
        /// </summary>
        /// <value>
        /// The specified port will be used to communicate with the AD server.
        /// The default is port 389.
        /// </value>
        public int? ActiveDirectoryServerPort { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the RootDSE DefaultNamingContexts attribute, of the Active Directory server, should be used as the default naming context.
        /// </summary>
        /// <value>
        /// If <c>true</c>, the DefaultNamingContexts attribute of the root object for the server will be used.
        /// </value>
        public bool? UseDefaultActiveDirectoryNamingContext { get; private set; }
         
        /// <summary>
        /// Gets the naming context of the directory.
        /// </summary>
        /// <value>
        /// The naming context of the directory.
        /// </value>
        public string ActiveDirectoryNamingContext { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to allow subscribable resources to be from any forest.
        /// </summary>
        /// <value>
        /// If set to <c>true</c>, SIP addresses on any Active Directory forest or domain can use the resource list(s).
        /// </value>
        public bool? AllowMultipleActiveDirectoryLogOnForests { get; private set; }

        /// <summary>
        /// Gets the LDAP query to perform when searching for users in Active Directory.
        /// </summary>
        /// <value>
        /// The Active Directory query.
        /// </value>
        public string ActiveDirectorySearchFilter { get; private set; }

        /// <summary>
        /// Gets the Active Directory domain.
        /// </summary>
        /// <value>
        /// The Active Directory domain.
        /// </value>
        public string ActiveDirectoryDefaultDomain { get; private set; }

        /// <summary>
        /// Gets the directory location where user preferences are saved and loaded from.
        /// </summary>
        public string LocalPreferencesRepositoryDirectory { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is UCMA communications is set to use a debug transport type.
        /// </summary>
        public bool? IsDebugEnabled { get; private set; }

        /// <summary>
        /// Gets the debug UCMA protocol transport type.
        /// </summary>
        /// <value>
        /// The debug UCMA protocol transport type.
        /// </value>
        public TransportType? DebugTransportType { get; private set; }

        /// <summary>
        /// Gets the debug authentication protocol used for communications with the Front End Server.
        /// </summary>
        /// <value>
        /// The debug authentication protocol.
        /// </value>
        public SipAuthenticationProtocol? DebugAuthenticationProtocol { get; private set; }
    }
}
