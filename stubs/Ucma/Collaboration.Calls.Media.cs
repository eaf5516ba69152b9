// Stand-in for the media half of Microsoft UCMA 5.0's calls (namespace Microsoft.Rtc.Collaboration): a call whose media
// type has a media provider factory registered with the platform (file transfer's "data") gets a provider of its own,
// unless the application bound one to it (an audio call's), and the stand-in server runs the SDP offer and answer between
// the providers of a call and its peer. The providers hand their calls the flows and bind the RTP channels that carry the
// bytes from one side to the other; an audio call's SDP passes through unchanged and its media stays inert.
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rtc.Collaboration.ComponentModel;
using Microsoft.Rtc.Internal.Media;

namespace Microsoft.Rtc.Collaboration
{
    public abstract partial class Call
    {
        private static readonly AsyncLocal<Call> Negotiating = new AsyncLocal<Call>();
        private CallDialogContext dialogContext;
        private MediaProvider mediaProvider;

        /// <summary>The call whose provider is taking part in an offer or answer on this flow of execution, or null.</summary>
        internal static Call NegotiatingCall => Negotiating.Value;

        /// <summary>The media session (RTP conference) the provider of this call made, once media is bound.</summary>
        internal RtpConference MediaConference { get; set; }

        internal CallDialogContext DialogContext
        {
            get { lock (syncRoot) { return dialogContext ?? (dialogContext = new CallDialogContext(this)); } }
        }

        /// <summary>
        /// Connects the media of this (calling) call and its <paramref name="answerer"/>: each takes the provider bound to
        /// it, else one from its platform, and one offer/answer round runs. True when the media was negotiated or the calls
        /// have no provider.
        /// </summary>
        internal bool TryNegotiateMedia(Call answerer)
        {
            if (!BindMediaProvider() | !answerer.BindMediaProvider())
            {
                return mediaProvider == null && answerer.mediaProvider == null;
            }
            try
            {
                NegotiateMedia(answerer, false);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// One round of offer and answer: this call's provider offers, the answerer's answers, this one takes the answer;
        /// a <paramref name="renegotiation"/> of an established session offers and answers for a refer.
        /// </summary>
        internal void NegotiateMedia(Call answerer, bool renegotiation)
        {
            if (mediaProvider == null || answerer?.mediaProvider == null || answerer.Peer != this)
            {
                throw new InvalidOperationException("The call has no media session with a peer to negotiate.");
            }
            OfferAnswerContext offerContext = OfferContext(renegotiation);
            var answerContext = new OfferAnswerContext(answerer.DialogContext, renegotiation ? SdpOfferAnswerReason.IncomingRefer : SdpOfferAnswerReason.IncomingOffer, false, true);
            SdpOffer offer = Within(this, () => mediaProvider.GetOffer(offerContext));
            SdpAnswer answer = Within(answerer, () => answerer.mediaProvider.GetAnswer(answerContext, offer));
            Within(this, () => mediaProvider.TakeAnswer(offerContext, offer, answer));
        }

        /// <summary>
        /// One round of offer and answer with the audio/video MCU of the conversation's conference: this call's provider
        /// offers, the MCU answers from the offer, and the provider takes the answer.
        /// </summary>
        internal void NegotiateMediaWithMcu(bool renegotiation)
        {
            if (!BindMediaProvider())
            {
                throw new InvalidOperationException("The call has no media provider to negotiate with the conference.");
            }
            OfferAnswerContext context = OfferContext(renegotiation);
            SdpOffer offer = mediaProvider.GetOffer(context);
            mediaProvider.TakeAnswer(context, offer, Conversation.ConferenceSession.AudioVideoMcuSession.Answer(offer));
        }

        /// <summary>The context of this call's offer: a first one, or one for a refer in a renegotiation.</summary>
        private OfferAnswerContext OfferContext(bool renegotiation)
            => new OfferAnswerContext(DialogContext, renegotiation ? SdpOfferAnswerReason.OutgoingRefer : SdpOfferAnswerReason.Outgoing, false, true);

        /// <summary>The provider the application bound to the call (an audio call's), or null.</summary>
        internal virtual MediaProvider BoundMediaProvider => null;

        private bool BindMediaProvider()
        {
            MediaProviderFactory factory = Conversation.Endpoint.Platform.FindMediaProviderFactory(DefaultMediaType);
            mediaProvider = BoundMediaProvider ?? factory?.Create(SupportedMediaTypes, new FactoryContext(Conversation)) as MediaProvider;
            return mediaProvider != null;
        }

        /// <summary>Has the provider end the media of the call, in the background.</summary>
        private void TerminateMedia()
        {
            MediaProvider provider = mediaProvider;
            if (provider != null)
            {
                Task.Run(() => provider.TerminateMedia(DialogContext));
            }
        }

        private static T Within<T>(Call call, Func<T> negotiation)
        {
            Call previous = Negotiating.Value;
            Negotiating.Value = call;
            try
            {
                return negotiation();
            }
            finally
            {
                Negotiating.Value = previous;
            }
        }

        private static void Within(Call call, Action negotiation) => Within<object>(call, () => { negotiation(); return null; });
    }
}
