/*
 * One firewall profile: its enabled state and its collection of globally open ports.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NetFwTypeLib
{
    // Guid("174A0DDA-E9F9-449D-993B-21AB667CA456")
    [ComImport, Guid("174A0DDA-E9F9-449D-993B-21AB667CA456"), TypeIdentifier]
    public interface INetFwProfile
    {
        /// <summary>
        /// The property has a setter, so it can switch the firewall for this profile as well as
        /// read it.
        /// </summary>
        [DispId(2)]
        bool FirewallEnabled { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(2)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(2)] [param: In] set; }
        [DispId(8)]
        INetFwOpenPorts GloballyOpenPorts { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)][DispId(8)] get; }
    }
}
