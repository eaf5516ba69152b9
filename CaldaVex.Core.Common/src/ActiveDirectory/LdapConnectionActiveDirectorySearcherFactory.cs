using System;
using System.DirectoryServices.Protocols;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling.Tasks;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Creates <see cref="LdapConnectionActiveDirectorySearcher"/>s that share a connection factory, an idle time and
    /// operation monitors.
    /// </summary>
    public sealed class LdapConnectionActiveDirectorySearcherFactory : ILdapConnectionActiveDirectorySearcherFactory
    {
        private readonly LdapConnectionFactory ldapConnectionFactory;
        private readonly IScheduledTaskTimerFactory scheduledTaskTimerFactory;
        private readonly TimeSpan connectionIdleTime;
        private readonly IOperationMonitor searchOperationMonitor;
        private readonly IOperationMonitor bindOperationMonitor;

        /// <summary>
        /// Initializes a new instance of the <see cref="LdapConnectionActiveDirectorySearcherFactory"/> class.
        /// </summary>
        /// <param name="ldapConnectionFactory">Creates the LDAP connections.</param>
        /// <param name="scheduledTaskTimerFactory">Creates the timers that close idle connections.</param>
        /// <param name="connectionIdleTime">The time after which an unused connection is closed.</param>
        /// <param name="searchOperationMonitor">Monitors the searches.</param>
        /// <param name="bindOperationMonitor">Monitors the binds.</param>
        public LdapConnectionActiveDirectorySearcherFactory(LdapConnectionFactory ldapConnectionFactory, IScheduledTaskTimerFactory scheduledTaskTimerFactory, TimeSpan connectionIdleTime, IOperationMonitor searchOperationMonitor, IOperationMonitor bindOperationMonitor)
        {
            AssertionHelper.NotNull(ldapConnectionFactory, nameof(ldapConnectionFactory));
            AssertionHelper.NotNull(scheduledTaskTimerFactory, nameof(scheduledTaskTimerFactory));
            AssertionHelper.NotNull(searchOperationMonitor, nameof(searchOperationMonitor));
            AssertionHelper.NotNull(bindOperationMonitor, nameof(bindOperationMonitor));

            this.ldapConnectionFactory = ldapConnectionFactory;
            this.scheduledTaskTimerFactory = scheduledTaskTimerFactory;
            this.connectionIdleTime = connectionIdleTime;
            this.searchOperationMonitor = searchOperationMonitor;
            this.bindOperationMonitor = bindOperationMonitor;
        }

        /// <inheritdoc />
        public ILdapConnectionActiveDirectorySearcher CreateActiveDirectorySearcher(string serverName, int serverPort, TimeSpan timeout, LocatorFlags locatorFlags, string namingContext)
        {
            return new LdapConnectionActiveDirectorySearcher(this.ldapConnectionFactory, this.scheduledTaskTimerFactory, this.connectionIdleTime, this.searchOperationMonitor, this.bindOperationMonitor, serverName, serverPort, timeout, locatorFlags, namingContext);
        }

        public override string ToString()
        {
            return string.Format("[LDAP Connection Active Directory Searcher Factory: Connection Idle Time='{0}']", this.connectionIdleTime);
        }
    }
}
