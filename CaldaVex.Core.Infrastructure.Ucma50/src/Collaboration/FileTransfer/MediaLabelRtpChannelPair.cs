using Microsoft.Rtc.Internal.Media;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    using System;

    /// <summary>
    /// Associates a channel label with its RTP channel, a caller-supplied tag and a modality name.
    /// </summary>
    internal class MediaLabelRtpChannelPair
    {
        private Object m_tag;
        private string m_label;
        private RtpChannel m_channel;
        private string m_modalityName;
        /// <summary>
        /// Object tag
        /// </summary>
        public Object Tag
        {
            get { return m_tag; }
        }

        /// <summary>
        /// The channel label
        /// </summary>
        public string Label
        {
            get { return m_label; }
        }

        /// <summary>
        /// The RTP channel for this label
        /// </summary>
        public RtpChannel Channel
        {
            get { return m_channel; }
            set { m_channel = value; }
        }

        /// <summary>
        /// The modality name associated with this label
        /// </summary>
        public String ModalityName
        {
            get { return m_modalityName; }
        }

        /// <summary>
        /// Constructor for MediaLabelRtpChannelPair
        /// </summary>
        /// <param name="tag">The Tag for the label</param>
        /// <param name="label">The name of the label</param>
        /// <param name="channel">The RtpChannel for the label</param>
        public MediaLabelRtpChannelPair(Object tag, String label, RtpChannel channel)
           : this(tag, label, label, channel)
        {
        }

        /// <summary>
        /// Constructor for MediaLabelRtpChannelPair
        /// </summary>
        /// <param name="tag">The Tag for the label</param>
        /// <param name="label">The name of the label</param>
        /// <param name="modalityName">The modality name associated with this label</param>
        /// <param name="channel">The RtpChannel for the label</param>
        public MediaLabelRtpChannelPair(Object tag, String label, String modalityName, RtpChannel channel)
        {
            m_tag = tag;
            m_label = label;
            m_channel = channel;
            this.m_modalityName = modalityName;
        }
    }
}
