/*
 * Audio call wrapper that adds SDP offer and answer exchange to the basic call. It has setters for
 * the local offer and answer, events for the remote ones, and operations to establish and
 * renegotiate the call.
 */
using System;
using System.Threading.Tasks;

using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public interface IWrappedAudioCall : IWrappedCall, IEventWrapper
    {
        event EventHandler<WrappedSdpOfferReceivedEventArgs> RemoteOfferReceived;
        event EventHandler<WrappedSdpAnswerReceivedEventArgs> RemoteAnswerReceived;

        void SetInitialOffer(string offer);
        void SetLocalAnswer(string answer);

        Task EstablishAsync(string destinationUri);
        Task EstablishAsync();

        Task RenegotiateAsync(string offer);
    }
}
