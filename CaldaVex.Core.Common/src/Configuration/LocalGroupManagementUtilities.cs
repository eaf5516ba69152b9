using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Configuration
{
    /// <summary>
    /// Reads and changes the membership of local groups through the network management API of Windows.
    /// </summary>
    public sealed class LocalGroupManagementUtilities : ILocalGroupManagementUtilities
    {
        private const int NerrSuccess = 0;
        private const int ErrorMoreData = 234;
        private const int ErrorMemberInAlias = 1378;
        private const int MaxPreferredLength = -1;

        /// <inheritdoc />
        public bool IsInGroup(IWindowsAccount account, SecurityIdentifier group)
        {
            AssertionHelper.NotNull(account, nameof(account));
            AssertionHelper.NotNull(group, nameof(group));

            return Call(group, groupName =>
            {
                IntPtr resumeHandle = IntPtr.Zero;
                int result;

                do
                {
                    result = NativeMethods.NetLocalGroupGetMembers(null, groupName, 0, out IntPtr buffer, MaxPreferredLength, out int entriesRead, out int totalEntries, ref resumeHandle);

                    if (result != NerrSuccess && result != ErrorMoreData)
                    {
                        throw new Win32Exception(result);
                    }

                    try
                    {
                        for (int i = 0; i < entriesRead; i++)
                        {
                            IntPtr memberSid = Marshal.ReadIntPtr(buffer, i * IntPtr.Size);

                            if (new SecurityIdentifier(memberSid).Equals(account.SecurityIdentifier.SecurityIdentifier))
                            {
                                return true;
                            }
                        }
                    }
                    finally
                    {
                        NativeMethods.NetApiBufferFree(buffer);
                    }
                }
                while (result == ErrorMoreData);

                return false;
            });
        }

        /// <inheritdoc />
        public void AddToGroup(IWindowsAccount account, SecurityIdentifier group)
        {
            AssertionHelper.NotNull(account, nameof(account));
            AssertionHelper.NotNull(group, nameof(group));

            Call(group, groupName =>
            {
                Logger.Info("Adding account '{0}' to local group '{1}'.", account, groupName);

                SecurityIdentifier securityIdentifier = account.SecurityIdentifier.SecurityIdentifier;
                byte[] sidBytes = new byte[securityIdentifier.BinaryLength];
                securityIdentifier.GetBinaryForm(sidBytes, 0);
                GCHandle sidHandle = GCHandle.Alloc(sidBytes, GCHandleType.Pinned);

                try
                {
                    IntPtr[] members = { sidHandle.AddrOfPinnedObject() };
                    int result = NativeMethods.NetLocalGroupAddMembers(null, groupName, 0, members, 1);

                    if (result != NerrSuccess && result != ErrorMemberInAlias)
                    {
                        throw new Win32Exception(result);
                    }
                }
                finally
                {
                    sidHandle.Free();
                }

                return true;
            });
        }

        public override string ToString()
        {
            return "[Local Group Management Utilities]";
        }

        private static T Call<T>(SecurityIdentifier group, Func<string, T> call)
        {
            try
            {
                // The network management API names local groups by their (localized) name only.
                string qualifiedName = ((NTAccount)group.Translate(typeof(NTAccount))).Value;
                string groupName = qualifiedName.Substring(qualifiedName.IndexOf('\\') + 1);

                return call(groupName);
            }
            catch (Exception exception) when (exception is Win32Exception || exception is IdentityNotMappedException || exception is DllNotFoundException || exception is EntryPointNotFoundException || exception is NotImplementedException || exception is PlatformNotSupportedException || exception.GetType() == typeof(SystemException))
            {
                throw new LocalGroupManagementException(string.Format("Could not manage the membership of local group '{0}'.", group), exception);
            }
        }

        private static class NativeMethods
        {
            [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
            public static extern int NetLocalGroupGetMembers(string serverName, string localGroupName, int level, out IntPtr buffer, int preferredMaximumLength, out int entriesRead, out int totalEntries, ref IntPtr resumeHandle);

            [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
            public static extern int NetLocalGroupAddMembers(string serverName, string groupName, int level, IntPtr[] buffer, int totalEntries);

            [DllImport("netapi32.dll")]
            public static extern int NetApiBufferFree(IntPtr buffer);
        }
    }
}
