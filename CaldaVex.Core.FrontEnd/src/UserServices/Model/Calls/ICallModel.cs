namespace CaldaVex.Core.FrontEnd.UserServices.Model.Calls
{
    using System;

    using Collaboration.Model;

    using Common.Concurrency;

    /// <summary>
    /// An in-memory representation of a call.
    internal interface ICallModel : IDisposable
    {
        /// <summary>
        /// Occurs when the call receives a call answer event.
        event EventHandler<CallAnswerReceivedEventArgs> CallAnswerReceived;

        /// <summary>
        /// Occurs when the call receives a call offer event.
        event EventHandler<CallOfferReceivedEventArgs> CallOfferReceived;

        /// <summary>
        /// Occurs when the call's state changes.
        event EventHandler<StateChangedEventArgs<CallModelState>> CallStateChanged;

        /// <summary>
        /// Gets the call's identifier.
        string Id { get; }

        /// <summary>
        /// Gets the chat identifier for the call's parent chat.
        string ChatId { get; }

        /// <summary>
        /// Gets the state of the call.
        CallModelState State { get; }

        /// <summary>
        /// Gets the type of chat that the call is in.
        ChatType ChatType { get; }


        /// <summary>
        /// Start an outgoing call.
        /// <param name="sdpOffer">The SDP offer to start the call with.</param>
        void StartCall(string sdpOffer);

        /// <summary>
        /// Set the call as an incoming call.
        void SetAsIncoming();

        /// <summary>
        /// Accept a call offer.
        void Accept();

        /// <summary>
        /// Reject a call offer.
        void Reject();

        /// <summary>
        /// Renegotiate the media for an established Call.
        /// <param name="sdpOffer">The SDP offer to renegotiate the call with.</param>
        void RenegotiateCall(string sdpOffer);

        /// <summary>
        /// Sends the Sdp answer to the Call.
        /// <param name="sdpAnswer">The Sdp answer being sent.</param>
        void SendAnswer(string sdpAnswer);

        /// <summary>
        /// End the call
        void EndCall();

        /// <summary>
        /// End the call
        /// <param name="terminationReason">The reason reason for terminating the call</param>
        void EndCall(CallTerminationReason terminationReason);
    }
}
