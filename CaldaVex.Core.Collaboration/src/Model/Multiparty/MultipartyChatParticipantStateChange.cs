/*
 * Reports that one participant of a multiparty chat moved to a new state, carrying the
 * participant's identifier and display name with it.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Multiparty
{
    public sealed class MultipartyChatParticipantStateChange
    {
        public MultipartyChatParticipantStateChange(string participantId, string participantDisplayName,
            MultipartyChatParticipantState newState)
        {
            AssertionHelper.NotNullOrEmpty(participantId, "participantId");

            ParticipantDisplayName = participantDisplayName;
            ParticipantId = participantId;
            NewState = newState;
        }

        public string ParticipantId { get; }
        
        public string ParticipantDisplayName { get; }
        
        public MultipartyChatParticipantState NewState { get; }
        
        public override string ToString() => $"[Multiparty Chat Participant State Change: Participant ID='{ParticipantId}', Participant Display Name='{ParticipantDisplayName ?? "<none>"}', New State='{NewState}']";
    }
}
