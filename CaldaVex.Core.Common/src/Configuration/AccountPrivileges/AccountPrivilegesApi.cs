using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Configuration.AccountPrivileges
{
    /// <summary>
    /// Reads and grants the user rights of accounts (e.g. SeServiceLogonRight) through the local security authority.
    /// Every failure, including a machine without it, is thrown as a <see cref="Win32Exception"/>.
    /// </summary>
    public static class AccountPrivilegesApi
    {
        private const uint PolicyLookupNames = 0x00000800;
        private const uint PolicyCreateAccount = 0x00000010;
        private const uint StatusObjectNameNotFound = 0xC0000034;

        /// <summary>
        /// Determines whether the account holds the given right.
        /// </summary>
        /// <param name="privilege">The name of the right, e.g. SeServiceLogonRight.</param>
        /// <param name="account">The account.</param>
        /// <returns><c>true</c> if the account holds the right; otherwise, <c>false</c>.</returns>
        /// <exception cref="Win32Exception">Thrown when the rights cannot be read.</exception>
        public static bool HasPrivilege(string privilege, IWindowsAccount account)
        {
            AssertionHelper.NotNullOrEmpty(privilege, nameof(privilege));
            AssertionHelper.NotNull(account, nameof(account));

            return WithPolicy(PolicyLookupNames, (policy, sid) =>
            {
                uint status = NativeMethods.LsaEnumerateAccountRights(policy, sid, out IntPtr rights, out uint count);

                // An account that holds no rights at all is not known to the policy.
                if (status == StatusObjectNameNotFound)
                {
                    return false;
                }

                Check(status);

                try
                {
                    int size = Marshal.SizeOf<LsaUnicodeString>();

                    for (int i = 0; i < count; i++)
                    {
                        LsaUnicodeString right = Marshal.PtrToStructure<LsaUnicodeString>(rights + (i * size));

                        if (string.Equals(Marshal.PtrToStringUni(right.Buffer, right.Length / 2), privilege, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }

                    return false;
                }
                finally
                {
                    NativeMethods.LsaFreeMemory(rights);
                }
            }, account);
        }

        /// <summary>
        /// Grants the given right to the account.
        /// </summary>
        /// <param name="privilege">The name of the right, e.g. SeServiceLogonRight.</param>
        /// <param name="account">The account.</param>
        /// <exception cref="Win32Exception">Thrown when the right cannot be granted.</exception>
        public static void AddPrivilege(string privilege, IWindowsAccount account)
        {
            AssertionHelper.NotNullOrEmpty(privilege, nameof(privilege));
            AssertionHelper.NotNull(account, nameof(account));

            Logger.Info("Granting right '{0}' to account '{1}'.", privilege, account);

            WithPolicy(PolicyLookupNames | PolicyCreateAccount, (policy, sid) =>
            {
                LsaUnicodeString[] rights = { CreateString(privilege) };

                try
                {
                    Check(NativeMethods.LsaAddAccountRights(policy, sid, rights, 1));
                }
                finally
                {
                    Marshal.FreeHGlobal(rights[0].Buffer);
                }

                return true;
            }, account);
        }

        private static T WithPolicy<T>(uint access, Func<IntPtr, IntPtr, T> call, IWindowsAccount account)
        {
            SecurityIdentifier securityIdentifier = account.SecurityIdentifier.SecurityIdentifier;
            byte[] sidBytes = new byte[securityIdentifier.BinaryLength];
            securityIdentifier.GetBinaryForm(sidBytes, 0);

            GCHandle sidHandle = GCHandle.Alloc(sidBytes, GCHandleType.Pinned);
            IntPtr policy = IntPtr.Zero;

            try
            {
                LsaObjectAttributes attributes = new LsaObjectAttributes { Length = Marshal.SizeOf<LsaObjectAttributes>() };
                LsaUnicodeString systemName = default(LsaUnicodeString);

                Check(NativeMethods.LsaOpenPolicy(ref systemName, ref attributes, access, out policy));

                return call(policy, sidHandle.AddrOfPinnedObject());
            }
            catch (Exception exception) when (exception is DllNotFoundException || exception is EntryPointNotFoundException)
            {
                throw new Win32Exception("The local security authority is not available on this machine.", exception);
            }
            finally
            {
                if (policy != IntPtr.Zero)
                {
                    NativeMethods.LsaClose(policy);
                }

                sidHandle.Free();
            }
        }

        private static void Check(uint status)
        {
            if (status != 0)
            {
                throw new Win32Exception((int)NativeMethods.LsaNtStatusToWinError(status));
            }
        }

        private static LsaUnicodeString CreateString(string value)
        {
            return new LsaUnicodeString
            {
                Buffer = Marshal.StringToHGlobalUni(value),
                Length = (ushort)(value.Length * 2),
                MaximumLength = (ushort)((value.Length + 1) * 2)
            };
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct LsaUnicodeString
        {
            public ushort Length;
            public ushort MaximumLength;
            public IntPtr Buffer;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct LsaObjectAttributes
        {
            public int Length;
            public IntPtr RootDirectory;
            public IntPtr ObjectName;
            public uint Attributes;
            public IntPtr SecurityDescriptor;
            public IntPtr SecurityQualityOfService;
        }

        private static class NativeMethods
        {
            [DllImport("advapi32.dll", SetLastError = true)]
            public static extern uint LsaOpenPolicy(ref LsaUnicodeString systemName, ref LsaObjectAttributes objectAttributes, uint desiredAccess, out IntPtr policyHandle);

            [DllImport("advapi32.dll", SetLastError = true)]
            public static extern uint LsaEnumerateAccountRights(IntPtr policyHandle, IntPtr accountSid, out IntPtr userRights, out uint countOfRights);

            [DllImport("advapi32.dll", SetLastError = true)]
            public static extern uint LsaAddAccountRights(IntPtr policyHandle, IntPtr accountSid, LsaUnicodeString[] userRights, uint countOfRights);

            [DllImport("advapi32.dll")]
            public static extern uint LsaFreeMemory(IntPtr buffer);

            [DllImport("advapi32.dll")]
            public static extern uint LsaClose(IntPtr policyHandle);

            [DllImport("advapi32.dll")]
            public static extern uint LsaNtStatusToWinError(uint status);
        }
    }
}
