using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Configuration.Http
{
    /// <summary>
    /// Reads and writes the URL reservations and SSL certificate bindings of the HTTP Server API (HTTP.sys). Every
    /// failure, including a machine without the HTTP Server API, is thrown as a <see cref="Win32Exception"/>.
    /// </summary>
    public static class HttpApi
    {
        private const uint HttpInitializeConfig = 0x00000002;
        private const uint NoError = 0;
        private const uint ErrorInsufficientBuffer = 122;
        private const uint ErrorNoMoreItems = 259;

        private enum HttpServiceConfigId
        {
            HttpServiceConfigIpListenList = 0,
            HttpServiceConfigSslCertInfo = 1,
            HttpServiceConfigUrlAclInfo = 2
        }

        private enum HttpServiceConfigQueryType
        {
            HttpServiceConfigQueryExact = 0,
            HttpServiceConfigQueryNext = 1
        }

        /// <summary>
        /// Gets all URL reservations.
        /// </summary>
        /// <returns>The reservations by URL prefix.</returns>
        /// <exception cref="Win32Exception">Thrown when the reservations cannot be read.</exception>
        public static IDictionary<string, HttpConfigUrlAclEntry> GetHttpReservations()
        {
            return Call(() =>
            {
                Dictionary<string, HttpConfigUrlAclEntry> reservations = new Dictionary<string, HttpConfigUrlAclEntry>(StringComparer.OrdinalIgnoreCase);

                for (uint token = 0; ; token++)
                {
                    HttpServiceConfigUrlAclQuery query = new HttpServiceConfigUrlAclQuery { QueryDesc = HttpServiceConfigQueryType.HttpServiceConfigQueryNext, Token = token };
                    IntPtr output = Query(HttpServiceConfigId.HttpServiceConfigUrlAclInfo, query);

                    if (output == IntPtr.Zero)
                    {
                        return reservations;
                    }

                    try
                    {
                        HttpServiceConfigUrlAclSetOut set = Marshal.PtrToStructure<HttpServiceConfigUrlAclSetOut>(output);
                        string urlPrefix = Marshal.PtrToStringUni(set.UrlPrefix);
                        reservations[urlPrefix] = new HttpConfigUrlAclEntry(urlPrefix, Marshal.PtrToStringUni(set.StringSecurityDescriptor));
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(output);
                    }
                }
            });
        }

        /// <summary>
        /// Gets all SSL certificate bindings.
        /// </summary>
        /// <returns>The bindings.</returns>
        /// <exception cref="Win32Exception">Thrown when the bindings cannot be read.</exception>
        public static IEnumerable<HttpConfigSslEntry> GetHttpSslConfig()
        {
            return Call(() =>
            {
                List<HttpConfigSslEntry> entries = new List<HttpConfigSslEntry>();

                for (uint token = 0; ; token++)
                {
                    HttpServiceConfigSslQuery query = new HttpServiceConfigSslQuery { QueryDesc = HttpServiceConfigQueryType.HttpServiceConfigQueryNext, Token = token };
                    IntPtr output = Query(HttpServiceConfigId.HttpServiceConfigSslCertInfo, query);

                    if (output == IntPtr.Zero)
                    {
                        return entries;
                    }

                    try
                    {
                        HttpServiceConfigSslSet set = Marshal.PtrToStructure<HttpServiceConfigSslSet>(output);
                        byte[] hash = new byte[set.SslHashLength];
                        Marshal.Copy(set.SslHash, hash, 0, hash.Length);

                        entries.Add(new HttpConfigSslEntry(
                            ReadEndPoint(set.IpPort),
                            hash,
                            set.AppId,
                            Marshal.PtrToStringUni(set.SslCertStoreName),
                            TimeSpan.FromSeconds(set.DefaultRevocationFreshnessTime),
                            TimeSpan.FromMilliseconds(set.DefaultRevocationUrlRetrievalTimeout),
                            Marshal.PtrToStringUni(set.DefaultSslCtlIdentifier),
                            Marshal.PtrToStringUni(set.DefaultSslCtlStoreName)));
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(output);
                    }
                }
            });
        }

        /// <summary>
        /// Adds a URL reservation.
        /// </summary>
        /// <param name="entry">The reservation.</param>
        /// <exception cref="Win32Exception">Thrown when the reservation cannot be added, e.g. as the URL is reserved already.</exception>
        public static void CreateUrlAcl(HttpConfigUrlAclEntry entry)
        {
            AssertionHelper.NotNull(entry, nameof(entry));

            Logger.Info("Adding URL reservation '{0}'.", entry);

            HttpServiceConfigUrlAclSetIn set = new HttpServiceConfigUrlAclSetIn { UrlPrefix = entry.UrlPrefix, StringSecurityDescriptor = entry.SecurityDescriptor };
            Call(() => Set(HttpServiceConfigId.HttpServiceConfigUrlAclInfo, set, false));
        }

        /// <summary>
        /// Removes the URL reservation of the given URL prefix.
        /// </summary>
        /// <param name="urlPrefix">The URL prefix as the HTTP Server API writes it.</param>
        /// <exception cref="Win32Exception">Thrown when the reservation cannot be removed.</exception>
        public static void DeleteUrlAcl(string urlPrefix)
        {
            AssertionHelper.NotNullOrEmpty(urlPrefix, nameof(urlPrefix));

            Logger.Info("Removing URL reservation of '{0}'.", urlPrefix);

            HttpServiceConfigUrlAclSetIn set = new HttpServiceConfigUrlAclSetIn { UrlPrefix = urlPrefix };
            Call(() => Set(HttpServiceConfigId.HttpServiceConfigUrlAclInfo, set, true));
        }

        /// <summary>
        /// Adds an SSL certificate binding.
        /// </summary>
        /// <param name="entry">The binding.</param>
        /// <exception cref="Win32Exception">Thrown when the binding cannot be added (1312: the certificate has no private key).</exception>
        public static void CreateSsl(HttpConfigSslEntry entry)
        {
            AssertionHelper.NotNull(entry, nameof(entry));

            Logger.Info("Adding SSL certificate binding '{0}'.", entry);

            Call(() =>
            {
                List<IntPtr> allocations = new List<IntPtr>();

                try
                {
                    byte[] hash = entry.SslHash.ToArray();

                    HttpServiceConfigSslSet set = new HttpServiceConfigSslSet
                    {
                        IpPort = Allocate(allocations, WriteEndPoint(entry.EndPoint)),
                        SslHashLength = hash.Length,
                        SslHash = Allocate(allocations, hash),
                        AppId = entry.ApplicationId,
                        SslCertStoreName = AllocateString(allocations, entry.CertificateStoreName),
                        DefaultRevocationFreshnessTime = (int)entry.RevocationFreshnessTime.TotalSeconds,
                        DefaultRevocationUrlRetrievalTimeout = (int)entry.RevocationUrlRetrievalTimeout.TotalMilliseconds,
                        DefaultSslCtlIdentifier = AllocateString(allocations, entry.SslCtlIdentifier),
                        DefaultSslCtlStoreName = AllocateString(allocations, entry.SslCtlStoreName)
                    };

                    Set(HttpServiceConfigId.HttpServiceConfigSslCertInfo, set, false);
                }
                finally
                {
                    allocations.ForEach(Marshal.FreeHGlobal);
                }
            });
        }

        /// <summary>
        /// Removes the SSL certificate binding of the given endpoint.
        /// </summary>
        /// <param name="endPoint">The IP address and port.</param>
        /// <exception cref="Win32Exception">Thrown when the binding cannot be removed.</exception>
        public static void DeleteSsl(IPEndPoint endPoint)
        {
            AssertionHelper.NotNull(endPoint, nameof(endPoint));

            Logger.Info("Removing SSL certificate binding of '{0}'.", endPoint);

            Call(() =>
            {
                List<IntPtr> allocations = new List<IntPtr>();

                try
                {
                    HttpServiceConfigSslSet set = new HttpServiceConfigSslSet { IpPort = Allocate(allocations, WriteEndPoint(endPoint)) };
                    Set(HttpServiceConfigId.HttpServiceConfigSslCertInfo, set, true);
                }
                finally
                {
                    allocations.ForEach(Marshal.FreeHGlobal);
                }
            });
        }

        private static void Call(Action action)
        {
            Call(() =>
            {
                action();
                return true;
            });
        }

        /// <summary>
        /// Runs the given calls between HttpInitialize and HttpTerminate.
        /// </summary>
        private static T Call<T>(Func<T> calls)
        {
            HttpApiVersion version = new HttpApiVersion { Major = 1, Minor = 0 };

            try
            {
                Check(NativeMethods.HttpInitialize(version, HttpInitializeConfig, IntPtr.Zero));
            }
            catch (Exception exception) when (exception is DllNotFoundException || exception is EntryPointNotFoundException)
            {
                throw new Win32Exception("The HTTP Server API is not available on this machine.", exception);
            }

            try
            {
                return calls();
            }
            finally
            {
                NativeMethods.HttpTerminate(HttpInitializeConfig, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Queries one configuration record; returns null (zero) when there are no more records. The caller frees the
        /// returned memory.
        /// </summary>
        private static IntPtr Query<TQuery>(HttpServiceConfigId configId, TQuery query)
            where TQuery : struct
        {
            IntPtr input = Marshal.AllocHGlobal(Marshal.SizeOf<TQuery>());

            try
            {
                Marshal.StructureToPtr(query, input, false);

                uint result = NativeMethods.HttpQueryServiceConfiguration(IntPtr.Zero, configId, input, Marshal.SizeOf<TQuery>(), IntPtr.Zero, 0, out int length, IntPtr.Zero);

                if (result == ErrorNoMoreItems)
                {
                    return IntPtr.Zero;
                }

                if (result != ErrorInsufficientBuffer)
                {
                    Check(result);
                }

                IntPtr output = Marshal.AllocHGlobal(length);
                result = NativeMethods.HttpQueryServiceConfiguration(IntPtr.Zero, configId, input, Marshal.SizeOf<TQuery>(), output, length, out length, IntPtr.Zero);

                if (result != NoError)
                {
                    Marshal.FreeHGlobal(output);
                    Check(result);
                }

                return output;
            }
            finally
            {
                Marshal.DestroyStructure<TQuery>(input);
                Marshal.FreeHGlobal(input);
            }
        }

        private static void Set<TSet>(HttpServiceConfigId configId, TSet set, bool delete)
            where TSet : struct
        {
            IntPtr input = Marshal.AllocHGlobal(Marshal.SizeOf<TSet>());

            try
            {
                Marshal.StructureToPtr(set, input, false);

                Check(delete
                    ? NativeMethods.HttpDeleteServiceConfiguration(IntPtr.Zero, configId, input, Marshal.SizeOf<TSet>(), IntPtr.Zero)
                    : NativeMethods.HttpSetServiceConfiguration(IntPtr.Zero, configId, input, Marshal.SizeOf<TSet>(), IntPtr.Zero));
            }
            finally
            {
                Marshal.DestroyStructure<TSet>(input);
                Marshal.FreeHGlobal(input);
            }
        }

        private static void Check(uint result)
        {
            if (result != NoError)
            {
                throw new Win32Exception((int)result);
            }
        }

        private static IPEndPoint ReadEndPoint(IntPtr socketAddress)
        {
            AddressFamily family = (AddressFamily)Marshal.ReadInt16(socketAddress);
            int size = family == AddressFamily.InterNetworkV6 ? 28 : 16;
            SocketAddress address = new SocketAddress(family, size);

            for (int i = 2; i < size; i++)
            {
                address[i] = Marshal.ReadByte(socketAddress, i);
            }

            return (IPEndPoint)new IPEndPoint(IPAddress.Any, 0).Create(address);
        }

        private static byte[] WriteEndPoint(IPEndPoint endPoint)
        {
            SocketAddress address = endPoint.Serialize();
            byte[] bytes = new byte[address.Size];

            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = address[i];
            }

            return bytes;
        }

        private static IntPtr Allocate(List<IntPtr> allocations, byte[] bytes)
        {
            IntPtr pointer = Marshal.AllocHGlobal(bytes.Length);
            allocations.Add(pointer);
            Marshal.Copy(bytes, 0, pointer, bytes.Length);

            return pointer;
        }

        private static IntPtr AllocateString(List<IntPtr> allocations, string value)
        {
            if (value == null)
            {
                return IntPtr.Zero;
            }

            IntPtr pointer = Marshal.StringToHGlobalUni(value);
            allocations.Add(pointer);

            return pointer;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct HttpApiVersion
        {
            public ushort Major;
            public ushort Minor;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct HttpServiceConfigUrlAclQuery
        {
            public HttpServiceConfigQueryType QueryDesc;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string UrlPrefix;
            public uint Token;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct HttpServiceConfigUrlAclSetIn
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string UrlPrefix;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string StringSecurityDescriptor;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct HttpServiceConfigUrlAclSetOut
        {
            public IntPtr UrlPrefix;
            public IntPtr StringSecurityDescriptor;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct HttpServiceConfigSslQuery
        {
            public HttpServiceConfigQueryType QueryDesc;
            public IntPtr IpPort;
            public uint Token;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct HttpServiceConfigSslSet
        {
            public IntPtr IpPort;
            public int SslHashLength;
            public IntPtr SslHash;
            public Guid AppId;
            public IntPtr SslCertStoreName;
            public uint DefaultCertCheckMode;
            public int DefaultRevocationFreshnessTime;
            public int DefaultRevocationUrlRetrievalTimeout;
            public IntPtr DefaultSslCtlIdentifier;
            public IntPtr DefaultSslCtlStoreName;
            public uint DefaultFlags;
        }

        private static class NativeMethods
        {
            [DllImport("httpapi.dll", SetLastError = true)]
            public static extern uint HttpInitialize(HttpApiVersion version, uint flags, IntPtr reserved);

            [DllImport("httpapi.dll", SetLastError = true)]
            public static extern uint HttpTerminate(uint flags, IntPtr reserved);

            [DllImport("httpapi.dll", SetLastError = true)]
            public static extern uint HttpQueryServiceConfiguration(IntPtr serviceHandle, HttpServiceConfigId configId, IntPtr inputConfigInfo, int inputConfigInfoLength, IntPtr outputConfigInfo, int outputConfigInfoLength, out int returnLength, IntPtr overlapped);

            [DllImport("httpapi.dll", SetLastError = true)]
            public static extern uint HttpSetServiceConfiguration(IntPtr serviceHandle, HttpServiceConfigId configId, IntPtr configInformation, int configInformationLength, IntPtr overlapped);

            [DllImport("httpapi.dll", SetLastError = true)]
            public static extern uint HttpDeleteServiceConfiguration(IntPtr serviceHandle, HttpServiceConfigId configId, IntPtr configInformation, int configInformationLength, IntPtr overlapped);
        }
    }
}
