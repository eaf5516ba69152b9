/*
 * Relay location flags: All is 3, Internet (1) combined with Intranet (2).
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    [Flags]
    public enum WrappedRelayLocation
    {
        Internet = 1,
        Intranet = 2,
        All = 3
    }
}
