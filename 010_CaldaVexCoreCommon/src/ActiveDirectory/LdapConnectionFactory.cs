using System;
using System.DirectoryServices.Protocols;
using JetBrains.Annotations;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Network;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Creates LDAP connections to a directory server that bind with the credentials of the current process
    /// (Negotiate) and protect their traffic: with SSL on the LDAPS ports, by signing and sealing on all others.
    /// </summary>
    public sealed class LdapConnectionFactory
    {
        /// <summary>
        /// The ports of LDAP over SSL and of the global catalog over SSL.
        /// </summary>
        private static readonly int[] SslPorts = { 636, 3269 };

        /// <summary>
        /// Creates an LDAP connection that is not yet bound.
        /// </summary>
        /// <param name="serverName">The host name of the server, or a domain or forest name that the locator resolves to a server.</param>
        /// <param name="serverPort">The LDAP port of the server.</param>
        /// <param name="timeout">The time a request may take.</param>
        /// <param name="locatorFlags">The kind of server the locator must find (e.g. a global catalog).</param>
        /// <returns>The connection; the caller disposes it.</returns>
        [NotNull]
        public LdapConnection CreateLdapConnection([NotNull] string serverName, int serverPort, TimeSpan timeout, LocatorFlags locatorFlags)
        {
            AssertionHelper.NotNullOrEmpty(serverName, nameof(serverName));
            NetworkAssertionHelper.ValidPort(serverPort, nameof(serverPort));

            Logger.Verbose("Creating LDAP connection to server '{0}' on port '{1}' with timeout '{2}' and locator flags '{3}'.", serverName, serverPort, timeout, locatorFlags);

            LdapConnection connection = new LdapConnection(new LdapDirectoryIdentifier(serverName, serverPort, false, false))
            {
                AuthType = AuthType.Negotiate,
                AutoBind = false,
                Timeout = timeout
            };

            try
            {
                connection.SessionOptions.ProtocolVersion = 3;
                connection.SessionOptions.LocatorFlag = locatorFlags;
                connection.SessionOptions.ReferralChasing = ReferralChasingOptions.None;

                if (Array.IndexOf(SslPorts, serverPort) >= 0)
                {
                    connection.SessionOptions.SecureSocketLayer = true;
                }
                else
                {
                    connection.SessionOptions.Signing = true;
                    connection.SessionOptions.Sealing = true;
                }
            }
            catch (Exception)
            {
                connection.Dispose();
                throw;
            }

            return connection;
        }

        public override string ToString()
        {
            return "[LDAP Connection Factory]";
        }
    }
}
