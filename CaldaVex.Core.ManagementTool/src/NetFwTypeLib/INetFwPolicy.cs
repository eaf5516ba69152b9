/*
 * Middle link between the manager's LocalPolicy and the currently active profile, whose settings
 * and open ports callers read or change.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NetFwTypeLib
{
    // Guid("D46D2478-9AC9-4008-9DC7-5563CE5536CC")
    [ComImport, Guid("D46D2478-9AC9-4008-9DC7-5563CE5536CC"), TypeIdentifier]
    public interface INetFwPolicy
    {
        [DispId(1)]
        INetFwProfile CurrentProfile { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)][DispId(1)] get; }
    }
}
