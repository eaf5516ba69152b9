// Stand-in for SimpleImpersonation (the UserCredentials, LogonType, Impersonation and ImpersonationException
// types of the SimpleImpersonation library), which no package registry here serves. It keeps only the members
// that the management tool's ImpersonationHelper uses: it logs the user on through advapi32 LogonUser and runs
// the function under that token with WindowsIdentity.RunImpersonated, as the library does. Windows only: on
// another system LogonUser cannot be loaded and the call fails.
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Microsoft.Win32.SafeHandles;

namespace SimpleImpersonation
{
    /// <summary>
    /// The kind of log on to perform (the LOGON32_LOGON_* values).
    /// </summary>
    public enum LogonType
    {
        Interactive = 2,
        Network = 3,
        Batch = 4,
        Service = 5,
        Unlock = 7,
        NetworkCleartext = 8,
        NewCredentials = 9
    }

    /// <summary>
    /// The credentials of the user to impersonate.
    /// </summary>
    public sealed class UserCredentials
    {
        /// <summary>
        /// Creates credentials from a user name, which may hold the domain as 'domain\user' or 'user@domain'.
        /// </summary>
        public UserCredentials(string username, string password)
        {
            if (string.IsNullOrEmpty(username)) throw new ArgumentException("The user name must be given.", nameof(username));

            var backslash = username.IndexOf('\\');
            var at = username.IndexOf('@');
            if (backslash >= 0)
            {
                this.Domain = username.Substring(0, backslash);
                this.Username = username.Substring(backslash + 1);
            }
            else if (at >= 0)
            {
                this.Domain = username.Substring(at + 1);
                this.Username = username.Substring(0, at);
            }
            else
            {
                this.Username = username;
            }

            this.Password = password;
        }

        /// <summary>
        /// Creates credentials for a user of the given domain.
        /// </summary>
        public UserCredentials(string domain, string username, string password)
        {
            if (string.IsNullOrEmpty(username)) throw new ArgumentException("The user name must be given.", nameof(username));

            this.Domain = domain;
            this.Username = username;
            this.Password = password;
        }

        internal string Domain { get; }

        internal string Username { get; }

        internal string Password { get; }

        /// <summary>
        /// Gives 'domain\user' (or 'user'); the password is never shown.
        /// </summary>
        public override string ToString()
        {
            return string.IsNullOrEmpty(this.Domain) ? this.Username : this.Domain + "\\" + this.Username;
        }
    }

    /// <summary>
    /// Thrown when the user cannot be logged on.
    /// </summary>
    public sealed class ImpersonationException : Win32Exception
    {
        internal ImpersonationException(Win32Exception inner)
            : base(inner.NativeErrorCode, inner.Message)
        {
        }
    }

    /// <summary>
    /// Runs code as another user.
    /// </summary>
    public static class Impersonation
    {
        /// <summary>
        /// Logs the user on and returns the result of <paramref name="function"/> run under that user.
        /// </summary>
        public static T RunAsUser<T>(UserCredentials credentials, LogonType logonType, Func<T> function)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (function == null) throw new ArgumentNullException(nameof(function));

            // LOGON32_PROVIDER_WINNT50 is the provider that supports NewCredentials.
            var provider = logonType == LogonType.NewCredentials ? 3 : 0;
            if (!LogonUser(credentials.Username, credentials.Domain, credentials.Password, (int)logonType, provider, out var token))
            {
                throw new ImpersonationException(new Win32Exception(Marshal.GetLastWin32Error()));
            }

            using (token)
            {
                return WindowsIdentity.RunImpersonated(token, function);
            }
        }

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, out SafeAccessTokenHandle phToken);
    }
}
