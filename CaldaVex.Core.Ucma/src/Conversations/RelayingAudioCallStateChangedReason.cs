/*
 * Reason a relaying audio call changed state: declined or ended locally, or any other cause. The
 * enum is internal by default.
 */
namespace CaldaVex.Core.Ucma.Conversations
{
    enum RelayingAudioCallStateChangedReason
    {
        DeclinedLocally,
        EndedLocally,
        Other
    }
}
