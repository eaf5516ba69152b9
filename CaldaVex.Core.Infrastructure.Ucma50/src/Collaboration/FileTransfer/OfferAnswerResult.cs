/*
 * Carries the outcome of one offer/answer step, together with the media session agent and dialog
 * it belongs to. Two constructors describe a successful step: one takes the reply and the proposed
 * negotiated media, and the other adds an SDP content description. A third constructor describes a
 * failed step, taking an error message and an SDP diagnostics code instead of media. Fields a
 * constructor does not take keep their defaults, and nothing changes after construction.
 */
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Internal.Collaboration.Media;
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    internal sealed class OfferAnswerResult
    {
        #region fields

        private OfferAnswerReply m_reply;
        private ICollection<MediaChannelContext> m_proposedNegotiatedMedia;
        private MediaSessionAgent m_mediaSessionAgent;
        private object m_dialogId;
        private SdpContentDescription m_contentDescription;
        private String m_errorMessage;
        private SdpDiagnosticsCode m_sdpDiagnosticsCode;
        #endregion fields

        #region constructors

        /// <summary>
        /// Success form: ContentDescription, ErrorMessage and SdpDiagnosticsCode keep their default
        /// values.
        /// </summary>
        internal OfferAnswerResult(
            MediaSessionAgent mediaSessionAgent,
            object dialogId,
            OfferAnswerReply reply,
            ICollection<MediaChannelContext> proposedNegotiatedMedia)

        {
            m_mediaSessionAgent = mediaSessionAgent;
            m_dialogId = dialogId;
            m_reply = reply;
            m_proposedNegotiatedMedia = proposedNegotiatedMedia;
        }

        /// <summary>
        /// Chains to the success form above, then also records the SDP content description.
        /// </summary>
        internal OfferAnswerResult(
            MediaSessionAgent mediaSessionAgent,
            object dialogId,
            SdpContentDescription contentDescription,
            OfferAnswerReply reply,
            ICollection<MediaChannelContext> proposedNegotiatedMedia)
            : this(mediaSessionAgent, dialogId, reply, proposedNegotiatedMedia)
        {
            m_contentDescription = contentDescription;
        }

        /// <summary>
        /// Failure form: ProposedNegotiatedMedia and ContentDescription stay null, so a reader must
        /// not rely on them when an error message is present.
        /// </summary>
        internal OfferAnswerResult(
            MediaSessionAgent mediaSessionAgent,
            object dialogId,
            OfferAnswerReply reply,
            string errorMessage,
            SdpDiagnosticsCode diagCode)
        {
            m_mediaSessionAgent = mediaSessionAgent;
            m_dialogId = dialogId;
            m_reply = reply;
            m_errorMessage = errorMessage;
            m_sdpDiagnosticsCode = diagCode;
        }
        #endregion constructors

        #region properties

        /// <summary>
        /// Dialog associated with the local offer answer outcome.
        /// </summary>
        public object DialogId { get { return m_dialogId; } }

        public SdpContentDescription ContentDescription { get { return m_contentDescription; } }

        /// <summary>
        /// The offer answer resolution.
        /// </summary>
        public OfferAnswerReply Reply { get { return m_reply; } }

        /// <summary>
        /// Null when the failure constructor built this result.
        /// </summary>
        public ICollection<MediaChannelContext> ProposedNegotiatedMedia
            { get { return m_proposedNegotiatedMedia; } }

        public String ErrorMessage { get { return m_errorMessage; } }

        public SdpDiagnosticsCode SdpDiagnosticsCode { get { return m_sdpDiagnosticsCode; } }
        #endregion properties

        /// <summary>
        /// Unlike the other properties, this one is internal rather than public.
        /// </summary>
        internal MediaSessionAgent MediaSessionAgent { get { return m_mediaSessionAgent; } }
    }
}
