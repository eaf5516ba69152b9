using System;
using System.Security.Principal;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.Common.Identity
{
    /// <summary>
    /// Resolves user names to Windows accounts through the account database of the machine and its domain.
    /// </summary>
    public sealed class WindowsAccountFactory : IWindowsAccountFactory
    {
        /// <summary>
        /// The name the service control manager gives the local system account.
        /// </summary>
        private const string LocalSystemUserName = "LocalSystem";

        /// <inheritdoc />
        public IWindowsAccount CreateWindowsAccount(string userName)
        {
            if (string.IsNullOrWhiteSpace(userName))
            {
                throw new WindowsAccountResolutionException("Cannot resolve a Windows account for an empty user name.", WindowsAccountResolutionFailureReason.InvalidUserName);
            }

            SecurityIdentifier localSystemSid = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);

            if (userName.Equals(LocalSystemUserName, StringComparison.OrdinalIgnoreCase) || userName.Equals(".\\" + LocalSystemUserName, StringComparison.OrdinalIgnoreCase))
            {
                return new WindowsAccount(userName, localSystemSid, true);
            }

            // ".\name" names a local account, which NTAccount expects with the machine name.
            string accountName = userName.StartsWith(".\\", StringComparison.Ordinal) ? Environment.MachineName + userName.Substring(1) : userName;
            SecurityIdentifier securityIdentifier;

            try
            {
                securityIdentifier = (SecurityIdentifier)new NTAccount(accountName).Translate(typeof(SecurityIdentifier));
            }
            catch (IdentityNotMappedException exception)
            {
                throw new WindowsAccountResolutionException(string.Format("Cannot resolve a Windows account for user name '{0}' as no such account exists.", userName), exception, WindowsAccountResolutionFailureReason.AccountDoesNotExist);
            }
            catch (Exception exception) when (exception is ArgumentException || exception is NotImplementedException || exception is PlatformNotSupportedException || exception is DllNotFoundException || exception is EntryPointNotFoundException || exception.GetType() == typeof(SystemException))
            {
                // Where the account database cannot be asked (no Windows), the name cannot be resolved either.
                throw new WindowsAccountResolutionException(string.Format("Cannot resolve a Windows account for user name '{0}'.", userName), exception, WindowsAccountResolutionFailureReason.InvalidUserName);
            }

            Logger.Verbose("Resolved Windows account '{0}' to security identifier '{1}'.", userName, securityIdentifier);

            return new WindowsAccount(userName, securityIdentifier, securityIdentifier.Equals(localSystemSid));
        }

        public override string ToString()
        {
            return "[Windows Account Factory]";
        }

        /// <summary>
        /// A resolved Windows account.
        /// </summary>
        private sealed class WindowsAccount : IWindowsAccount
        {
            public WindowsAccount(string userName, SecurityIdentifier securityIdentifier, bool isLocalSystem)
            {
                UserName = userName;
                SecurityIdentifier = new WindowsAccountSecurityIdentifier(securityIdentifier);
                IsLocalSystem = isLocalSystem;
            }

            public string UserName { get; }

            public bool IsLocalSystem { get; }

            public WindowsAccountSecurityIdentifier SecurityIdentifier { get; }

            public override string ToString()
            {
                return string.Format("[Windows Account: User Name='{0}', SID='{1}']", UserName, SecurityIdentifier);
            }
        }
    }
}
