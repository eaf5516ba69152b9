/*
 * Event data naming the one participant whose modalities changed; the constructor asserts the ID
 * is neither null nor empty before storing it.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants
{
    internal sealed class MultipartyChatParticipantModalitiesChangedEventArgs : System.EventArgs
    {
        public MultipartyChatParticipantModalitiesChangedEventArgs(string participantId)
        {
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNullOrEmpty(participantId, "participantId");
            this.ParticipantId = participantId;
        }

        public string ParticipantId { get; }
    }
}
