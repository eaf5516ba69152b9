/*
 * Records whether a multiparty chat participant has joined or left.
 */
namespace CaldaVex.Core.Collaboration.Model.Multiparty
{
    public enum MultipartyChatParticipantState
    {
        Joined,
        Left
    }
}
