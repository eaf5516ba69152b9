namespace CaldaVex.Core.FrontEnd.UserServices.Model.Calls
{
    using System;

    using Collaboration.Connectors;
    using Collaboration.Model;

    /// <summary>
    /// An interface exposing the functionality to manage a group of <see cref="CallModel"/>.
    internal interface ICallModelCollection : IModelCollection<ICallModel>, IDisposable
    {
        /// <summary>
        /// Creates a call model.
        /// <param name="chatId">The chat id of the call's chat.</param>
        /// <param name="id">The id of the call.</param>
        /// <param name="chatType">The type of chat the call is in.</param>
        /// <returns>The call model.</returns>
        ICallModel CreateCallModel(string id, string chatId, ChatType chatType);

        /// <summary>
        /// Removes a call from the model.
        /// </summary>
        /// <param name="id">The call id.</param>
        void RemoveCallModel(string id);

        /// <summary>
        /// Starts a call.
        /// <param name="id">The call id.</param>
        /// <param name="sdp">The SDP offer.</param>
        void StartCall(string id, string sdp);

        /// <summary>
        /// Renegotiate the media for an established call.
        /// <param name="id">The call id.</param>
        /// <param name="sdp">The SDP offer.</param>
        void RenegotiateCall(string id, string sdp);

        /// <summary>
        /// Send an answer to a call.
        /// </summary>
        /// <param name="callId">The id of the call.</param>
        /// <param name="sdpAnswer">The answer to send.</param>
        void SendAnswer(string callId, string sdpAnswer);

        /// <summary>
        /// End an established call.
        /// </summary>
        /// <param name="id">The call id.</param>
        void EndCall(string id);

        /// <summary>
        /// End an established call.
        /// </summary>
        /// <param name="id">The id of the call to end.</param>
        /// <param name="terminationReason">The reason for termination the call.</param>
        void EndCall(string id, CallTerminationReason terminationReason);

        /// <summary>
        /// Accept an incoming call offer.
        /// </summary>
        /// <param name="callId">The id of the call.</param>
        void AcceptCall(string callId);

        /// <summary>
        /// Reject an incoming call offer.
        /// </summary>
        /// <param name="callId">The id of the call.</param>
        void RejectCall(string callId);
    }
}
