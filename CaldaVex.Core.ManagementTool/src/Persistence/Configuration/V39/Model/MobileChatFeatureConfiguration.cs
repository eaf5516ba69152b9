/*
 * Holds the mobile chat feature settings: host and ports for the socket, web service and file
 * servers, proxy URLs, a security certificate, push notification endpoints for several device
 * platforms, connection pooling and session expiry. The constructor assigns its twenty-three
 * arguments to properties without checks. The properties sit in Mandatory and Optional regions,
 * but any property in either region can hold null.
 */
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model
{
    internal sealed class MobileChatFeatureConfiguration
    {
        /// <summary>
        /// Parameter and property names differ in case for two hosts: hostName sets Hostname and
        /// apnsHostName sets ApnsHostname.
        /// </summary>
        public MobileChatFeatureConfiguration(
            String hostName,
            Int32? socketServerPort,
            String challengeResponseProxyUrl,
            String fileServerProxyBaseUrl,
            Int32? webServicePort,
            Int32? fileServerPort,
            Boolean? securityEnabled,
            CertificateSearchCriteria securityCertificate,
            String blackBerryMdsPushServiceUrl,
            Int32? blackBerryDeviceTargetPort,
            String blackBerry10MdsPushServiceUrl,
            String activeDirectoryLdapPath,
            IEnumerable<MobileChatPlatformIdentifier> supportedPlatforms,
            CertificateSearchCriteria apnsCertificate,
            String apnsHostName,
            Int32? apnsPort,
            BlackBerryPushConnectionType? blackBerryPushConnectionType,
            BlackBerryPushConnectionType? blackBerry10PushConnectionType,
            String androidPushServiceUrl,
            bool? poolingEnabled, 
            string poolingConnectionString,
            bool? sessionExpirationEnabled, 
            int? sessionExpirationTimeoutInterval)
        {
            Hostname = hostName;
            SocketServerPort = socketServerPort;
            ChallengeResponseProxyUrl = challengeResponseProxyUrl;
            FileServerProxyBaseUrl = fileServerProxyBaseUrl;
            WebServicePort = webServicePort;
            FileServerPort = fileServerPort;
            SecurityEnabled = securityEnabled;
            SecurityCertificate = securityCertificate;
            BlackBerryMdsPushServiceUrl = blackBerryMdsPushServiceUrl;
            BlackBerryDeviceTargetPort = blackBerryDeviceTargetPort;
            BlackBerry10MdsPushServiceUrl = blackBerry10MdsPushServiceUrl;
            ActiveDirectoryLdapPath = activeDirectoryLdapPath;
            // The platform sequence is stored by reference. A deferred query passed in is re-run
            // on each enumeration of SupportedPlatforms, and later changes to a caller's
            // collection are seen by readers.
            SupportedPlatforms = supportedPlatforms;
            ApnsCertificate = apnsCertificate;
            ApnsHostname = apnsHostName;
            ApnsPort = apnsPort;
            BlackBerryPushConnectionType = blackBerryPushConnectionType;
            BlackBerry10PushConnectionType = blackBerry10PushConnectionType;
            AndroidPushServiceUrl = androidPushServiceUrl;
            PoolingEnabled = poolingEnabled;
            PoolingConnectionString = poolingConnectionString;
            SessionExpirationEnabled = sessionExpirationEnabled;
            SessionExpirationTimeoutInterval = sessionExpirationTimeoutInterval;
        }

        #region Mandatory

        public String Hostname
        {
            get;
            private set;
        }
        
        public Int32? SocketServerPort 
        { 
            get; 
            private set; 
        }

        public String ChallengeResponseProxyUrl 
        { 
            get; 
            private set; 
        }

        public String FileServerProxyBaseUrl 
        { 
            get; 
            private set; 
        }

        public Int32? WebServicePort 
        { 
            get; 
            private set; 
        }

        public Int32? FileServerPort 
        { 
            get; 
            private set; 
        }

        public Boolean? SecurityEnabled 
        { 
            get; 
            private set; 
        }

        /// <summary>
        /// The pooling pair sits in the Mandatory group and the session expiry pair in Optional,
        /// yet the constructor treats all four alike.
        /// </summary>
        public Boolean? PoolingEnabled { get; private set; }

        public String PoolingConnectionString { get; private set; }

        /// <summary>
        /// Stored independently of SecurityEnabled, so nothing here requires a certificate when
        /// that flag is true.
        /// </summary>
        public CertificateSearchCriteria SecurityCertificate 
        { 
            get; 
            private set; 
        }

        public String BlackBerryMdsPushServiceUrl 
        { 
            get; 
            private set; 
        }

        public Int32? BlackBerryDeviceTargetPort 
        { 
            get; 
            private set; 
        }

        public String BlackBerry10MdsPushServiceUrl
        {
            get;
            private set;
        }

        /// <summary>
        /// Unlike every other property in this class, these two connection types have public
        /// setters, so code holding the object can change them after construction.
        /// </summary>
        public BlackBerryPushConnectionType? BlackBerryPushConnectionType { get; set; }
        public BlackBerryPushConnectionType? BlackBerry10PushConnectionType { get; set; }

        #endregion

        #region Optional

        public String ActiveDirectoryLdapPath 
        { 
            get; 
            private set; 
        }

        public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms
        {
            get; 
            private set; 
        }

        /// <summary>
        /// A certificate lookup separate from SecurityCertificate, stored alongside the APNS host
        /// name and port.
        /// </summary>
        public CertificateSearchCriteria ApnsCertificate 
        { 
            get; 
            private set; 
        }

        public String ApnsHostname 
        { 
            get; 
            private set; 
        }

        public Int32? ApnsPort 
        { 
            get; 
            private set; 
        }

        public String AndroidPushServiceUrl 
        { 
            get; 
            private set; 
        }

        public Boolean? SessionExpirationEnabled { get; private set; }

        /// <summary>
        /// A bare integer with no unit in its name, kept independent of SessionExpirationEnabled at
        /// this level.
        /// </summary>
        public Int32? SessionExpirationTimeoutInterval { get; private set; }

        #endregion
    }
}
