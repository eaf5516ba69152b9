/*
 * Snapshot of one participant in a multiparty chat: identifier, optional display name, the
 * modalities currently active and whether audio is muted.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Multiparty
{
    public sealed class MultipartyChatParticipant
    {
        public MultipartyChatParticipant(string participantId, string displayName, SupportedChatModalities activeModalities,
            bool isAudioMuted)
        {
            AssertionHelper.NotNullOrEmpty(participantId, "participantId");

            DisplayName = displayName;
            ActiveModalities = activeModalities;
            IsAudioMuted = isAudioMuted;
            ParticipantId = participantId;
        }

        public string ParticipantId { get; }

        public string DisplayName { get; }
        
        public SupportedChatModalities ActiveModalities { get; }
        
        public bool IsAudioMuted { get; }

        public override string ToString() => $"[Multiparty Chat Participant: ID='{ParticipantId}', Display Name='{DisplayName ?? "<none>"}', Active Modalities='{ActiveModalities}', Is Audio Muted='{IsAudioMuted}']";
    }
}
