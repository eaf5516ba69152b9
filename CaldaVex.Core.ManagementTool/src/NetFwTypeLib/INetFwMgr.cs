/*
 * Managed view of the Windows Firewall manager COM interface, giving access to the local policy
 * and to a check of whether a port is allowed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NetFwTypeLib
{
    // Guid("F7898AF5-CAC4-4632-A2EC-DA06E5111AF2")
    [ComImport, TypeIdentifier, Guid("F7898AF5-CAC4-4632-A2EC-DA06E5111AF2")]
    public interface INetFwMgr
    {
        /// <summary>
        /// Start of the chain LocalPolicy, CurrentProfile and GloballyOpenPorts, which leads to the
        /// open port collection.
        /// </summary>
        [DispId(1)]
        INetFwPolicy LocalPolicy { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)][DispId(1)] get; }

        /// <summary>
        /// Both out values arrive as VARIANTs held in object and must be unboxed before use.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)] [DispId(4)]
        void IsPortAllowed(
            [In, MarshalAs(UnmanagedType.BStr)] string imageFileName,
            [In] NET_FW_IP_VERSION_ IpVersion,
            [In] int portNumber,
            [In, MarshalAs(UnmanagedType.BStr)] string localAddress,
            [In] NET_FW_IP_PROTOCOL_ ipProtocol,
            [MarshalAs(UnmanagedType.Struct)] out object allowed,
            [MarshalAs(UnmanagedType.Struct)] out object restricted);
    }
}
