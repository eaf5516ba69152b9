using JetBrains.Annotations;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    /// Contains information about results of a single multiparty chat invitation.
    /// </summary>
    public sealed class MultipartyChatInvitationResult
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipartyChatInvitationResult" /> class.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="status">The status.</param>
        /// <param name="joinedPartyUpdate">The joined party update.</param>
        /// <param name="lobbyEnteredPartyUpdate">The lobby entered party update.</param>
        public MultipartyChatInvitationResult([NotNull] string userId, MultipartyChatInvitationResultStatus status, [CanBeNull] MultipartyChatJoinedEventArgs joinedPartyUpdate, [CanBeNull] MultipartyChatLobbyEnteredEventArgs lobbyEnteredPartyUpdate)
        {
            // Status alone carries the outcome; the two event updates can be null, so callers must
            // check them rather than infer success from their presence.
            UserId = userId;
            Status = status;
            // Only the joined update or the lobby update may be given, or neither, for example
            // when Status is Declined or TimedOut.
            JoinedPartyUpdate = joinedPartyUpdate;
            LobbyEnteredPartyUpdate = lobbyEnteredPartyUpdate;
        }
        #endregion

        #region Properties

        /// <summary>
        ///     Gets the identifier of the user invited.
        /// </summary>
        [NotNull]
        public string UserId { get; }

        /// <summary>
        ///     Gets the status of the invitation.
        /// </summary>
        public MultipartyChatInvitationResultStatus Status { get; }

        /// <summary>
        ///     Gets the data for the event in which a remote user joint the multipartychat.
        /// </summary>
        [CanBeNull]
        public MultipartyChatJoinedEventArgs JoinedPartyUpdate { get; }

        /// <summary>
        ///     Gets the data for the event in which a remote user has entered the active lobby of the multipartychat.
        /// </summary>
        [CanBeNull]
        public MultipartyChatLobbyEnteredEventArgs LobbyEnteredPartyUpdate { get; }
        #endregion
    }
}
