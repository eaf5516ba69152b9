using CaldaVex.Core.Common.Runtime;
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    /// <summary>
    /// <see cref="EventArgs"/> class for events that indicate the reception of a conference
    /// invitation by the local application.
    /// </summary>
    public sealed class WrappedConferenceInvitationReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedConferenceInvitationReceivedEventArgs"/> class.
        /// </summary>
        /// <param name="conferenceInvitation">A <see cref="IWrappedConferenceInvitation"/> instance that represents the conference invitation that was received by the local application.</param>
        /// <param name="toastMessage">A <see cref="WrappedToastMessage"/> instance that describes the toast message that was sent with the conference invitation.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="conferenceInvitation"/> is <see langword="null"/>.<br/>
        /// -or-<br/>
        /// <paramref name="toastMessage"/> is <see langword="null"/>.
        /// </exception>
        public WrappedConferenceInvitationReceivedEventArgs(IWrappedConferenceInvitation conferenceInvitation, WrappedToastMessage toastMessage)
        {
            // Both arguments are checked before either is stored, so a failed check leaves no
            // partly built instance for handlers to see.
            AssertionHelper.NotNull(conferenceInvitation, nameof(conferenceInvitation));
            // The toast message is required even when the invitation carries no toast text, so
            // callers pass an instance whose Message may itself be null.
            AssertionHelper.NotNull(toastMessage, nameof(toastMessage));

            // The invitation is stored by reference; handlers share the same invitation object the
            // sender holds.
            this.ConferenceInvitation = conferenceInvitation;
            this.ToastMessage = toastMessage;
        }

        /// <summary>
        /// Gets the conference invitation that was received by the local application.
        /// </summary>
        /// <value>
        /// An <see cref="IWrappedConferenceInvitation"/> instance that describes the conference invitation that was received by the local application.
        /// </value>
        public IWrappedConferenceInvitation ConferenceInvitation { get; }

        /// <summary>
        /// Gets the toast message that was sent with the conference invitation.
        /// </summary>
        /// <value>
        /// A <see cref="WrappedToastMessage"/> instance that describes the toast message that was sent with the conference invitation.
        /// </value>
        public WrappedToastMessage ToastMessage { get; }
    }
}
