using System;
using System.DirectoryServices.Protocols;
using System.Net;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Network;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Checks Windows account credentials by binding to a directory server with them.
    /// </summary>
    public sealed class LdapAuthenticationManager : IAuthenticationManager
    {
        private readonly DisposalFlag disposalFlag = new DisposalFlag(nameof(LdapAuthenticationManager));
        private readonly LdapConnectionFactory ldapConnectionFactory;
        private readonly string serverName;
        private readonly int serverPort;
        private readonly TimeSpan timeout;
        private readonly LocatorFlags locatorFlags;

        /// <summary>
        /// Initializes a new instance of the <see cref="LdapAuthenticationManager"/> class.
        /// </summary>
        /// <param name="ldapConnectionFactory">Creates the LDAP connections.</param>
        /// <param name="serverName">The server, domain or forest name.</param>
        /// <param name="serverPort">The LDAP port.</param>
        /// <param name="timeout">The time a bind may take.</param>
        /// <param name="locatorFlags">The kind of server the locator must find.</param>
        public LdapAuthenticationManager(LdapConnectionFactory ldapConnectionFactory, string serverName, int serverPort, TimeSpan timeout, LocatorFlags locatorFlags)
        {
            AssertionHelper.NotNull(ldapConnectionFactory, nameof(ldapConnectionFactory));
            AssertionHelper.NotNullOrEmpty(serverName, nameof(serverName));
            NetworkAssertionHelper.ValidPort(serverPort, nameof(serverPort));

            this.ldapConnectionFactory = ldapConnectionFactory;
            this.serverName = serverName;
            this.serverPort = serverPort;
            this.timeout = timeout;
            this.locatorFlags = locatorFlags;
        }

        /// <inheritdoc />
        public Task<bool> ValidateCredentialsAsync(string domainName, string accountName, string password)
        {
            AssertionHelper.NotNullOrEmpty(domainName, nameof(domainName));
            AssertionHelper.NotNullOrEmpty(accountName, nameof(accountName));
            AssertionHelper.NotNull(password, nameof(password));

            return ValidateAsync(new NetworkCredential(accountName, password, domainName), domainName + "\\" + accountName);
        }

        /// <inheritdoc />
        public Task<bool> ValidateCredentialsAsync(string userPrincipalName, string password)
        {
            AssertionHelper.NotNullOrEmpty(userPrincipalName, nameof(userPrincipalName));
            AssertionHelper.NotNull(password, nameof(password));

            return ValidateAsync(new NetworkCredential(userPrincipalName, password), userPrincipalName);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            this.disposalFlag.TrySet();
        }

        public override string ToString()
        {
            return string.Format("[LDAP Authentication Manager: Server='{0}', Port='{1}']", this.serverName, this.serverPort);
        }

        private Task<bool> ValidateAsync(NetworkCredential credential, string userName)
        {
            this.disposalFlag.AssertNotDisposed("Cannot validate credentials with a disposed authentication manager.");

            // An empty password would make the server accept an unauthenticated bind.
            if (credential.Password.Length == 0)
            {
                return Task.FromResult(false);
            }

            return Task.Run(() =>
            {
                try
                {
                    // Reading the root DSE binds with the credentials.
                    this.ldapConnectionFactory.ReadRootDse(this.serverName, this.serverPort, this.locatorFlags, this.timeout, credential, "defaultNamingContext");

                    Logger.Verbose("Validated the credentials of '{0}' through '{1}'.", userName, this);

                    return true;
                }
                catch (Exception exception) when (LdapExceptionTranslator.IsInvalidCredentials(exception))
                {
                    Logger.Verbose("Refused the credentials of '{0}' through '{1}'.", userName, this);

                    return false;
                }
                catch (Exception exception) when (LdapExceptionTranslator.IsTranslatable(exception))
                {
                    throw LdapExceptionTranslator.Translate(string.Format("Could not validate the credentials of '{0}' through '{1}'.", userName, this), exception);
                }
            });
        }
    }
}
