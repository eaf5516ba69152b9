/*
 * Bit flags for a group participants delta; values combine, so JoinedOrLeft | AliasChanged is 5.
 */
using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.GroupParticipants
{
    [Flags]
    internal enum GroupParticipantDeltaFlags
    {
        None = 0,
        JoinedOrLeft = 1 << 0,
        NeverFlushed = 1 << 1,
        AliasChanged = 1 << 2
    }
}
