/*
 * Event data listing the participants whose state changed in one notification; the sequence is
 * asserted non-null and then stored by reference as given, so it may be empty.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants
{
    internal sealed class MultipartyChatParticipantsStateChangedEventArgs : System.EventArgs
    {
        public MultipartyChatParticipantsStateChangedEventArgs(System.Collections.Generic.IEnumerable<string> participantIds)
        {
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull(participantIds, "participantIds");
            this.ParticipantIds = participantIds;
        }

        public System.Collections.Generic.IEnumerable<string> ParticipantIds { get; }
    }
}
