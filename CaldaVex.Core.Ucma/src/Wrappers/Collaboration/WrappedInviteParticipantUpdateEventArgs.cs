using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    /// <summary>
    /// <see cref="EventArgs"/> class that is used to describe events that indicate the delivery status of invitations to a
    /// conference as well as the Uniform Resource Identifier (URI) and the status of the participant.
    /// </summary>
    public sealed class WrappedInviteParticipantUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedInviteParticipantUpdateEventArgs"/> class.
        /// </summary>
        /// <param name="address">A <see cref="WrappedRealTimeAddress"/> instance that represents the address of the remote user.</param>
        /// <param name="isDelivered"><see langword="true" /> if the conference invitation was delivered to the remote user; otherwise, <see langword="false" />.</param>
        /// <param name="response">A <see cref="WrappedConferenceInvitationResponse"/> value that indicates how the remote user responded to a conference invitation.</param>
        /// <param name="exception">An <see cref="Exception"/> that describes the error, <see langword="null"/> if the invitation was delivered successfully.</param>
        /// <exception cref="ArgumentNullException"><paramref name="address"/> is <see langword="null"/>.</exception>
        public WrappedInviteParticipantUpdateEventArgs(WrappedRealTimeAddress address, bool isDelivered, WrappedConferenceInvitationResponse response, Exception exception)
        {
            // Only the address is required; the response and exception may describe a partial
            // outcome.
            AssertionHelper.NotNull(address, nameof(address));

            this.Address = address;
            // IsDelivered and Exception are not cross-checked, so a caller may pass false with a
            // null exception or true with an exception, and handlers should test both.
            this.IsDelivered = isDelivered;
            this.Response = response;
            // A null exception is expected on success and is stored without any substitution.
            this.Exception = exception;
        }

        /// <summary>
        /// Gets a <see cref="bool"/> value that indicates whether the conference invitation was delivered. This value is <see langword="true" /> if the
        /// conference invitation was delivered to the remote user; otherwise, <see langword="false" />.
        /// </summary>
        public bool IsDelivered { get; }

        /// <summary>
        /// Gets a <see cref="WrappedConferenceInvitationResponse"/> value that indicates how the remote user responded to a conference invitation.
        /// </summary>
        public WrappedConferenceInvitationResponse Response { get; }

        /// <summary>
        /// Gets a <see cref="WrappedRealTimeAddress"/> instance that represents the address of the remote user.
        /// </summary>
        public WrappedRealTimeAddress Address { get; }

        /// <summary>
        /// Gets an <see cref="Exception"/> that describes the error, if any.
        /// </summary>
        public Exception Exception { get; }
    }
}
