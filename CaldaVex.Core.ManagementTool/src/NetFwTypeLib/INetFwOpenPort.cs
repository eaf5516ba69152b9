/*
 * Describes one open port entry of the firewall: its name, IP version, protocol, port number,
 * scope and enabled flag. An instance of this type is what INetFwOpenPorts.Add takes. The Guid and
 * DispIds bind each member to the native interface, so changing them breaks calls.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NetFwTypeLib
{
    // Guid("E0483BA0-47FF-4D9C-A6D6-7741D0B195F7")
    [ComImport, Guid("E0483BA0-47FF-4D9C-A6D6-7741D0B195F7"), TypeIdentifier]
    public interface INetFwOpenPort
    {
        /// <summary>
        /// The name crosses as a BSTR in both directions.
        /// </summary>
        [DispId(1)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)][DispId(1)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(2)]
        NET_FW_IP_VERSION_ IpVersion { [DispId(2)] [MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(2)] [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        [DispId(3)]
        NET_FW_IP_PROTOCOL_ Protocol { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(3)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [DispId(3)] set; }

        /// <summary>
        /// Port and Protocol together form the key that INetFwOpenPorts.Remove uses.
        /// </summary>
        [DispId(4)]
        int Port { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(4)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [DispId(4)] set; }

        /// <summary>
        /// Takes NET_FW_SCOPE_ values.
        /// </summary>
        [DispId(5)]
        NET_FW_SCOPE_ Scope { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(5)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [DispId(5)] set; }

        [DispId(7)]
        bool Enabled { [DispId(7)] [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [DispId(7)] set; }
    }
}
