/*
 * Enumerable collection of globally open ports, reached through INetFwProfile.GloballyOpenPorts.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NetFwTypeLib
{
    // Guid("C0E9D7FA-E07E-430A-B19A-090CE82D92E2")
    [ComImport, Guid("C0E9D7FA-E07E-430A-B19A-090CE82D92E2"), TypeIdentifier]
    public interface INetFwOpenPorts : System.Collections.IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void Add([In, MarshalAs(UnmanagedType.Interface)] INetFwOpenPort Port);

        /// <summary>
        /// Remove takes no port object, so the number and protocol must match those of the added
        /// entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        void Remove(
            [In] int portNumber,
            [In] NET_FW_IP_PROTOCOL_ ipProtocol);
    }
}
