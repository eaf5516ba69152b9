/*
 * Kinds of presence change that the publication policy checks.
 */
namespace CaldaVex.Core.Ucma.Presence
{
    internal enum PresenceOperationType
    {
        SetUserState,
        SetMachineState,
        ResetPresenceState,
        SetUserNote
    }
}
