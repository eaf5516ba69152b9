using System;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    /// Represents <see cref="EventArgs"/> that describe a change to the active modalities for a multi-party chat participant.
    /// </summary>
    public sealed class MultipartyChatParticipantModalitiesChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Instantiates a new <see cref="MultipartyChatParticipantModalitiesChangedEventArgs"/>.
        /// </summary>
        /// <param name="multipartyChatId">
        /// The ID of the multi-party chat.
        /// </param>
        /// <param name="participantId">
        /// The ID of the participant whose active modalities changed.
        /// </param>
        /// <param name="activeModalities">
        /// The new active modalities for the multi-party chat participant.
        /// </param>
        /// <param name="isAudioMuted">
        /// Whether or not the participant's audio is muted (<c>true</c>), unmuted (<c>false</c>) or not known (<c>null</c>).
        /// </param>
        public MultipartyChatParticipantModalitiesChangedEventArgs(string multipartyChatId, string participantId, SupportedChatModalities activeModalities, bool? isAudioMuted)
        {
            // Both IDs must be non-empty. A null IsAudioMuted means the mute state is unknown.
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            AssertionHelper.NotNullOrEmpty(participantId, "participantId");

            ParticipantId = participantId;
            ActiveModalities = activeModalities;
            IsAudioMuted = isAudioMuted;
            MultipartyChatId = multipartyChatId;
        }

        /// <summary>
        /// Gets the ID of the multi-party chat.
        /// </summary>
        public string MultipartyChatId { get; }

        /// <summary>
        /// Gets the ID of the participant whose active modalities changed.
        /// </summary>
        public string ParticipantId { get; }

        /// <summary>
        /// Gets the new active modalities for the multi-party chat participant.
        /// </summary>
        public SupportedChatModalities ActiveModalities { get; }

        /// <summary>
        /// Gets whether or not the participant's audio is muted (<c>true</c>), unmuted (<c>false</c>) or not known (<c>null</c>).
        /// </summary>
        public bool? IsAudioMuted { get; }
    }
}
