/*
 * Holds the settings for one media session: the encryption policy, the session and local endpoint
 * addresses, ICE versions, port ranges, flags, trace strings, and per-call details such as
 * direction, locations and stream timeouts. Most members simply store what they are given. A few
 * setters guard their input: the encryption policy setter throws above RequireEncryption,
 * MaximumEarlyDialogs clamps to MaxAllowedEarlyDialogs, the two address setters ignore unusable
 * addresses, and Flags throws when both gateway interop flags are set. A nested TestOptions
 * object, created in the constructor and exposed through UnitTestOptions, carries switches that
 * request a failure at a named step.
 */
using System;
using Microsoft.Rtc.Internal.Collaboration.Media;
using System.Net;
using Microsoft.Rtc.Internal.Media;
using System.Linq;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    internal class MediaSessionSettings
    {
        #region TestOptions
        /// <summary>
        /// Failure switches for tests. Every field starts false, and each switch is read and
        /// written through its own property.
        /// </summary>
        internal class TestOptions
        {
            private bool m_failBandwidthPolicy = false;
            private bool m_failLocalEndpointsAllocated = false;
            private bool m_failV19LocalEndpointAllocated = false;
            private bool m_failSendReinvite = false;
            private bool m_failAcknowledgeReinvite = false;
            private bool m_failV6ConnectivityCheck = false;

            public bool FailBandwidthPolicy { get { return m_failBandwidthPolicy; } set { m_failBandwidthPolicy = value; } }
            public bool FailLocalEndpointsAllocated { get { return m_failLocalEndpointsAllocated; } set { m_failLocalEndpointsAllocated = value; } }
            /// <summary>
            /// This getter also returns true whenever FailLocalEndpointsAllocated is set, even if
            /// its own field is false. The setter writes only its own field, so setting this
            /// property to false does not clear the broader switch.
            /// </summary>
            public bool FailV19LocalEndpointAllocated { get { return m_failLocalEndpointsAllocated || m_failV19LocalEndpointAllocated; } set { m_failV19LocalEndpointAllocated = value; } }
            public bool FailSendReinvite { get { return m_failSendReinvite; } set { m_failSendReinvite = value; } }
            public bool FailAcknowledgeReinvite { get { return m_failAcknowledgeReinvite; } set { m_failAcknowledgeReinvite = value; } }
            public bool FailV6ConnectivityCheck { get { return m_failV6ConnectivityCheck; } set { m_failV6ConnectivityCheck = value; } }
        }
        #endregion

        /// <summary>
        /// Upper bound enforced by the MaximumEarlyDialogs setter.
        /// </summary>
        public const uint MaxAllowedEarlyDialogs = 20;

        /// <summary>
        /// Value assigned by the default constructor.
        /// </summary>
        public const uint DefaultAllowedEarlyDialogs = 10;

        #region data members
        private MediaEncryptionPolicy m_encryptionPolicy;

        private IPAddress m_sessionIPAddress;

        private IPAddress m_localEndpointIPAddress;

        private MediaSessionSettingFlags m_flags = MediaSessionSettingFlags.None;

        private SupportedIceVersions m_supportedIceVersions;

        private uint m_maximumEarlyDialogs;

        private bool m_enableBandwidthPolicy;

        private bool m_reportBandwidthUtilization;

        private MediaPortRange mDataPortRange;

        private MediaPortRange m_videoPortRange;

        /// <summary>
        /// Null until a caller sets the direction explicitly.
        /// </summary>
        private bool? m_isIncoming = null;

        // For unit test
        private TestOptions m_unitTestOptions;

        /// <summary>
        /// Trace prefix and suffix default to a single space, not an empty string.
        /// </summary>
        private String m_tracePrefix = " ";

        private String m_traceSuffix = " ";
        #endregion data members

        #region constructors

        /// <summary>
        /// Sets the defaults that every instance starts with: ICE V19, DefaultAllowedEarlyDialogs,
        /// a fresh TestOptions, locations and federation None, and portrait mode supported. The
        /// encryption policy, addresses and port ranges keep their field defaults.
        /// </summary>
        public MediaSessionSettings()
        {
            m_supportedIceVersions = SupportedIceVersions.V19;
            m_maximumEarlyDialogs = DefaultAllowedEarlyDialogs;
            m_unitTestOptions = new TestOptions();

            this.LocalLocation = RtpEndpointLocation.None;
            this.RemoteLocation = RtpEndpointLocation.None;
            this.Federation = RtpEndpointFederation.None;
            this.PeerSupportsPortraitMode = true;
        }

        /// <summary>
        /// Runs the default constructor first so the other defaults are in place. The policy then
        /// goes through the validating setter, so an out-of-range policy throws here.
        /// </summary>
        public MediaSessionSettings(MediaEncryptionPolicy encryptionPolicy)
            : this()
        {
            EncryptionPolicy = encryptionPolicy;
        }
        #endregion constructors

        /// <summary>
        /// A pair of port bounds, stored exactly as passed and exposed read-only.
        /// </summary>
        internal class MediaPortRange
        {
            private ushort m_minPort;

            private ushort m_maxPort;

            public ushort MinPort { get { return m_minPort; } }
            public ushort MaxPort { get { return m_maxPort; } }

            public MediaPortRange(ushort minPort, ushort maxPort)
            {
                m_minPort = minPort;
                m_maxPort = maxPort;
            }
        }

        #region Properties
        /// <summary>
        /// Gets or sets the media encryption policy.
        /// </summary>
        /// <value>The media encryption policy.</value>
        public MediaEncryptionPolicy EncryptionPolicy
        {
            get
            {
                return this.m_encryptionPolicy;
            }
            set
            {
                // Casting to uint turns a negative enum value into a large number, so this one
                // comparison rejects negative values as well as those above RequireEncryption.
                if ((uint)value > (uint)MediaEncryptionPolicy.RequireEncryption)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                m_encryptionPolicy = value;
            }
        }

        public uint MaximumEarlyDialogs
        {
            get { return m_maximumEarlyDialogs; }
            // Over-large values are clamped rather than rejected: setting 50 stores 20, while
            // setting 5 stores 5.
            set { m_maximumEarlyDialogs = Math.Min(value, MaxAllowedEarlyDialogs); }
        }

        /// <summary>
        /// Gets or sets the media session IP address. Both IPv4 and IPv6 are supported.
        /// </summary>
        /// <value>The ip address.</value>
        public IPAddress SessionIPAddress
        {
            get
            {
                return this.m_sessionIPAddress;
            }
            set
            {
                // A null address, or one that is neither IPv4 nor IPv6, is silently ignored. The
                // previous address is kept and no exception is thrown.
                if (value != null &&
                    (value.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork
                    || value.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6))
                {
                    m_sessionIPAddress = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the media local endpoint IP address. Both IPv4 and IPv6 are supported.
        /// </summary>
        /// <value>The media local endpoint ip address.</value>
        public IPAddress LocalEndpointIPAddress
        {
            get
            {
                return this.m_localEndpointIPAddress;
            }
            set
            {
                // Same rule as SessionIPAddress: only IPv4 or IPv6 replaces the stored value, and
                // anything else leaves it unchanged.
                if (value != null &&
                    (value.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork
                    || value.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6))
                {
                    m_localEndpointIPAddress = value;
                }
            }
        }
        #endregion Properties
        /// <summary>
        /// Gets or sets the media session setting flags.
        /// </summary>
        /// <value>The media session setting flags.</value>
        public MediaSessionSettingFlags Flags
        {
            get { return m_flags; }
            set
            {
                const MediaSessionSettingFlags inconsistantFlags =
                    MediaSessionSettingFlags.EnablePstnGatewayInterop
                    | MediaSessionSettingFlags.EnableVtcGatewayInterop;

                // Only the combination of both flags is rejected. For example,
                // EnablePstnGatewayInterop alone masks to just the Pstn bit, which differs from
                // the mask, so it is accepted.
                if ((value & inconsistantFlags) == inconsistantFlags)
                {
                    throw new ArgumentException(
                        "Cannot enable both PstnGatewayInterop and VtcGatewayInterop", "value");
                }

                // Values that pass the check replace the whole flag set; they are not merged with
                // the existing flags.
                m_flags = value;
            }
        }

        public SupportedIceVersions SupportedIceVersions
        {
            get { return m_supportedIceVersions; }
            set { m_supportedIceVersions = value; }
        }

        public MediaIPConfiguration SupportedIPConfiguration { get; set; }

        public string TracePrefix
        {
            get { return m_tracePrefix; }
            set { m_tracePrefix = value; }
        }

        public string TraceSuffix
        {
            get { return m_traceSuffix; }
            set { m_traceSuffix = value; }
        }

        /// <summary>
        /// Enable throughput bandwidth policy. The default value is false.
        /// </summary>
        public bool EnableBandwidthPolicy
        {
            get { return m_enableBandwidthPolicy; }
            set { m_enableBandwidthPolicy = value; }
        }

        /// <summary>
        /// Enable to report bandwidth utilization. The default value is false.
        /// </summary>
        public bool ReportBandwidthUtilization
        {
            get { return m_reportBandwidthUtilization; }
            set { m_reportBandwidthUtilization = value; }
        }

        public MediaPortRange DataPortRange { get { return mDataPortRange; } set { mDataPortRange = value; } }

        public MediaPortRange VideoPortRange { get { return m_videoPortRange; } set { m_videoPortRange = value; } }

        public bool RtcpMultiplexing { get; set; }
        /// <summary>
        /// Stays null unless a caller sets the direction.
        /// </summary>
        public bool? IsIncoming { get {return m_isIncoming; } set{ m_isIncoming = value; } }
        public string SipCallId { get; set; }
        public RtpEndpointLocation LocalLocation { get; set; }
        public RtpEndpointLocation RemoteLocation { get; set; }
        public RtpEndpointFederation Federation { get; set; }
        public uint SsrcRangeStart { get; set; }
        /// <summary>
        /// <c>false</c> if the peer doesn't have a portrait mode capable endpoint;
        /// the the default value is <c>true</c>.
        /// </summary>
        public bool PeerSupportsPortraitMode { get; set; }
        public uint PeerMinimumSendResolution { get; set; }
        public bool DisableMediaStreamTimeoutForActiveCalls { get; set; }
        public bool DisableMediaStreamTimeoutForCallsOnHold { get; set; }
        /// <summary>
        /// Read-only reference to the instance created in the constructor. Callers change its
        /// switches in place.
        /// </summary>
        public TestOptions UnitTestOptions
        {
            get { return m_unitTestOptions; }
        }
    }
}
