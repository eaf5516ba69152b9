/*
 * Holds the mobile chat feature settings. These cover the host name and file server proxy URL, and
 * the socket, identification and session services, each with a port, a security flag and
 * certificate criteria. They also cover BlackBerry 10, APNS and Android push settings, the
 * supported platforms, connection pooling and session expiry. Values are stored as given with no
 * checks. BlackBerry10PushConnectionType is the only property that can change after construction;
 * the rest have private setters.
 */
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.Model
{
    internal sealed class MobileChatFeatureConfiguration
    {
        /// <summary>
        /// The parameter order differs from the assignment and property order below, so positional
        /// callers must follow this list. For example, socketServerPort comes second, while its
        /// security flag and certificate come several places later.
        /// </summary>
        public MobileChatFeatureConfiguration(String hostName, int? socketServerPort, String fileServerProxyBaseUrl, int? identificationServicePort, int? sessionServicePort, bool? socketServerSecurityEnabled, CertificateSearchCriteria socketServerCertificate, bool? identificationServiceSecurityEnabled, CertificateSearchCriteria identificationServiceCertificate, bool? sessionServiceOverrideConfiguration, bool? sessionServiceSecurityEnabled, CertificateSearchCriteria sessionServiceCertificate, String blackBerry10MdsPushServiceUrl, IEnumerable<MobileChatPlatformIdentifier> supportedPlatforms, CertificateSearchCriteria apnsCertificate, String apnsHostName, int? apnsPort, bool? isAppTunnelLongpollingEnabled, BlackBerryPushConnectionType? blackBerry10PushConnectionType, String androidPushServiceUrl, bool? poolingEnabled, String poolingConnectionString, bool? sessionExpirationEnabled, int? sessionExpirationTimeoutInterval)
        {
            // hostName and apnsHostName are exposed as Hostname and ApnsHostname, with a lowercase
            // n.
            Hostname = hostName;
            FileServerProxyBaseUrl = fileServerProxyBaseUrl;
            SocketServerSecurityEnabled = socketServerSecurityEnabled;
            SocketServerCertificate = socketServerCertificate;
            SocketServerPort = socketServerPort;
            IdentificationServiceCertificate = identificationServiceCertificate;
            IdentificationServicePort = identificationServicePort;
            IdentificationServiceSecurityEnabled = identificationServiceSecurityEnabled;
            // SessionServiceOverrideConfiguration is kept separately from the session service
            // port, security flag and certificate, and this class does not relate them.
            SessionServiceOverrideConfiguration = sessionServiceOverrideConfiguration;
            SessionServicePort = sessionServicePort;
            SessionServiceSecurityEnabled = sessionServiceSecurityEnabled;
            SessionServiceCertificate = sessionServiceCertificate;
            BlackBerry10MdsPushServiceUrl = blackBerry10MdsPushServiceUrl;
            // The sequence is stored by reference, not copied. If the caller passes a deferred
            // LINQ query, it is re-evaluated each time SupportedPlatforms is enumerated.
            SupportedPlatforms = supportedPlatforms;
            ApnsCertificate = apnsCertificate;
            ApnsHostname = apnsHostName;
            ApnsPort = apnsPort;
            IsAppTunnelLongpollingEnabled = isAppTunnelLongpollingEnabled;
            BlackBerry10PushConnectionType = blackBerry10PushConnectionType;
            AndroidPushServiceUrl = androidPushServiceUrl;
            // The pooling connection string is kept whether pooling is enabled, disabled or unset;
            // nothing here requires one when pooling is on.
            PoolingEnabled = poolingEnabled;
            PoolingConnectionString = poolingConnectionString;
            // The expiration interval is stored even when expiration is disabled, and no unit is
            // attached to it in this class.
            SessionExpirationEnabled = sessionExpirationEnabled;
            SessionExpirationTimeoutInterval = sessionExpirationTimeoutInterval;
        }

        public String Hostname { get; private set; }

        public CertificateSearchCriteria SocketServerCertificate { get; private set; }

        public CertificateSearchCriteria IdentificationServiceCertificate { get; private set; }

        public CertificateSearchCriteria SessionServiceCertificate { get; private set; }

        public bool? SocketServerSecurityEnabled { get; private set; }

        public bool? IdentificationServiceSecurityEnabled { get; private set; }

        public bool? SessionServiceSecurityEnabled { get; private set; }

        public bool? SessionServiceOverrideConfiguration { get; private set; }

        public int? SocketServerPort { get; private set; }

        public String FileServerProxyBaseUrl { get; private set; }

        public int? IdentificationServicePort { get; private set; }

        public bool? IsAppTunnelLongpollingEnabled { get; private set; }

        public int? SessionServicePort { get; private set; }

        public bool? PoolingEnabled { get; private set; }

        public string PoolingConnectionString { get; private set; }

        public string BlackBerry10MdsPushServiceUrl { get; private set; }

        /// <summary>
        /// This setter is public, so any code holding the instance can replace this value after
        /// construction.
        /// </summary>
        public BlackBerryPushConnectionType? BlackBerry10PushConnectionType { get; set; }

        public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms { get; private set; }

        public CertificateSearchCriteria ApnsCertificate { get; private set; }

        public string ApnsHostname { get; private set; }

        public int? ApnsPort { get; private set; }

        public String AndroidPushServiceUrl { get; private set; }

        public bool? SessionExpirationEnabled { get; private set; }

        public int? SessionExpirationTimeoutInterval { get; private set; }
    }
}
