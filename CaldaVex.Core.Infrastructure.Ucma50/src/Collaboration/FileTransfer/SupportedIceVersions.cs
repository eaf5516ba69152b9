/*
 * Flags for supported ICE versions; None is zero and Default equals V19, value 2.
 */
using System;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    [Flags]
    internal enum SupportedIceVersions
    {
        None = 0,
        V19 = 2,
        Default = V19,
    }
}
