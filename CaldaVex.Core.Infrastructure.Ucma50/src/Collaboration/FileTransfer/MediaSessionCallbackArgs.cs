/*
 * Describes one notification raised by the media session agent: its primary type and secondary
 * reason, plus optional media labels, a label-to-RTP-channel map and diagnostic values. The
 * constructors set the type, reason and optionally the labels and diagnostic blob; the channel
 * map, diagnostics code and SDP parsing code can only be filled in afterwards through internal
 * setters, so they stay at their defaults unless the agent sets them.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Collaboration;
using Microsoft.Rtc.Internal.Collaboration.Media;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    [Serializable]
    internal sealed class MediaSessionCallbackArgs
    {
        #region : Instance Variables :

        private MediaSessionAgent m_mediaSessionAgent;

        // Primary Notification reason
        private MediaSessionNotificationType m_notification;

        // Secondary Notification reason
        private MediaSessionNotificationReason m_reason;

        private List<MediaLabelRtpChannelPair> m_rtpChannelMap;

        private String m_diagBlob;

        private UInt32? m_diagnosticsCode;

        private SdpDiagnosticsCode m_sdpParsingDiagnosticsCode;

        // A list of media labels that are relevant to the notification given by m_notification and m_reason.
        private List<String> m_mediaLabels;

        #endregion

        #region : Constructors :

        /// <summary>
        /// Chains to the four-argument constructor with a null diagnostic blob; media labels stay
        /// null.
        /// </summary>
        internal MediaSessionCallbackArgs(MediaSessionAgent mediaSessionAgent, MediaSessionNotificationType notification, MediaSessionNotificationReason reason) 
            : this(mediaSessionAgent, notification, reason, null)
        {

        }

        /// <summary>
        /// Media labels stay null here unless the MediaLabels setter is used later.
        /// </summary>
        internal MediaSessionCallbackArgs(MediaSessionAgent mediaSessionAgent, MediaSessionNotificationType notification, MediaSessionNotificationReason reason, String diagBlob)
        {
            m_mediaSessionAgent = mediaSessionAgent;
            m_notification = notification;
            m_reason = reason;
            m_diagBlob = diagBlob;
        }

        internal MediaSessionCallbackArgs(MediaSessionAgent mediaSessionAgent, MediaSessionNotificationType notification, MediaSessionNotificationReason reason, List<String> mediaLabels, String diagBlob)
        {
            m_mediaSessionAgent = mediaSessionAgent;
            m_notification = notification;
            m_reason = reason;
            m_mediaLabels = mediaLabels;
            m_diagBlob = diagBlob;
        }

        #endregion

        #region : Properties :

        public MediaSessionAgent MediaSessionAgent
        {
            get { return m_mediaSessionAgent; }
        }

        public MediaSessionNotificationType Notification
        {
            get { return m_notification; }
        }

        public MediaSessionNotificationReason Reason
        {
            get { return m_reason; }
        }

        /// <summary>
        /// Null until assigned through the internal setter, because no constructor takes a channel
        /// map.
        /// </summary>
        public List<MediaLabelRtpChannelPair> RtpChannelMap
        {
            get { return m_rtpChannelMap; }
            internal set
            {
                m_rtpChannelMap = value;
            }
        }

        public List<String> MediaLabels
        {
            get { return m_mediaLabels; }
            internal set
            {
                m_mediaLabels = value;
            }
        }

        public String DiagnosticBlob
        {
            get { return m_diagBlob; }
        }

        /// <summary>
        /// Null means no diagnostics code was attached to this notification.
        /// </summary>
        public UInt32? DiagnosticsCode
        {
            get { return m_diagnosticsCode; }
            internal set { m_diagnosticsCode = value; }
        }

        /// <summary>
        /// Holds the enum's default value until the internal setter assigns a code.
        /// </summary>
        public SdpDiagnosticsCode SdpParsingDiagnosticsCode
        {
            get { return m_sdpParsingDiagnosticsCode; }
            internal set { m_sdpParsingDiagnosticsCode = value; }
        }

        #endregion
    }
}
