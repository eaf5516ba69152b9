using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling.Tasks;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Searches Active Directory through one bound LDAP connection. The connection is closed once no search has used it
    /// for the connection idle time (so that a connection the server has dropped meanwhile is not kept) and bound anew
    /// by the next search; a connection that fails a search is closed at once. A paged search reads every page, so
    /// its response holds all results and no search context.
    /// </summary>
    public sealed class LdapConnectionActiveDirectorySearcher : ILdapConnectionActiveDirectorySearcher
    {
        private readonly object syncRoot = new object();
        private readonly DisposalFlag disposalFlag = new DisposalFlag(nameof(LdapConnectionActiveDirectorySearcher));
        private readonly LdapConnectionFactory ldapConnectionFactory;
        private readonly IScheduledTaskTimer idleConnectionTimer;
        private readonly IOperationMonitor searchOperationMonitor;
        private readonly IOperationMonitor bindOperationMonitor;
        private readonly string serverName;
        private readonly int serverPort;
        private readonly TimeSpan timeout;
        private readonly LocatorFlags locatorFlags;
        private readonly string namingContext;
        private readonly TimeSpan connectionIdleTime;
        private DirectoryEntry connection;
        private int activeRequests;
        private DateTime lastUsedUtc;

        /// <summary>
        /// Initializes a new instance of the <see cref="LdapConnectionActiveDirectorySearcher"/> class.
        /// </summary>
        /// <param name="ldapConnectionFactory">Creates the LDAP connection.</param>
        /// <param name="scheduledTaskTimerFactory">Creates the timer that closes an idle connection.</param>
        /// <param name="connectionIdleTime">The time without searches after which the connection is closed.</param>
        /// <param name="searchOperationMonitor">Monitors the searches.</param>
        /// <param name="bindOperationMonitor">Monitors the binds of the connection.</param>
        /// <param name="serverName">The server, domain or forest name.</param>
        /// <param name="serverPort">The LDAP port.</param>
        /// <param name="timeout">The time a request may take.</param>
        /// <param name="locatorFlags">The kind of server the locator must find.</param>
        /// <param name="namingContext">The distinguished name searches start from.</param>
        public LdapConnectionActiveDirectorySearcher(LdapConnectionFactory ldapConnectionFactory, IScheduledTaskTimerFactory scheduledTaskTimerFactory, TimeSpan connectionIdleTime, IOperationMonitor searchOperationMonitor, IOperationMonitor bindOperationMonitor, string serverName, int serverPort, TimeSpan timeout, LocatorFlags locatorFlags, string namingContext)
        {
            AssertionHelper.NotNull(ldapConnectionFactory, nameof(ldapConnectionFactory));
            AssertionHelper.NotNull(scheduledTaskTimerFactory, nameof(scheduledTaskTimerFactory));
            AssertionHelper.NotNull(searchOperationMonitor, nameof(searchOperationMonitor));
            AssertionHelper.NotNull(bindOperationMonitor, nameof(bindOperationMonitor));
            AssertionHelper.NotNullOrEmpty(serverName, nameof(serverName));
            AssertionHelper.NotNull(namingContext, nameof(namingContext));

            this.ldapConnectionFactory = ldapConnectionFactory;
            this.searchOperationMonitor = searchOperationMonitor;
            this.bindOperationMonitor = bindOperationMonitor;
            this.serverName = serverName;
            this.serverPort = serverPort;
            this.timeout = timeout;
            this.locatorFlags = locatorFlags;
            this.namingContext = namingContext;
            this.connectionIdleTime = connectionIdleTime;

            this.idleConnectionTimer = scheduledTaskTimerFactory.CreateScheduledTaskTimer(new RegularSchedulingPolicy(connectionIdleTime));
            this.idleConnectionTimer.SetTask(new SchedulableActionTask("Close idle LDAP connection", CloseIdleConnection));
        }

        /// <inheritdoc />
        public Task InitializeAsync()
        {
            this.disposalFlag.AssertNotDisposed("Cannot initialize a disposed Active Directory searcher.");

            return InitializeConnectionAsync();
        }

        /// <inheritdoc />
        public Task<ActiveDirectorySearchResponse> SearchAsync(string searchFilter, IEnumerable<string> propertyNames)
        {
            AssertionHelper.NotNullOrEmpty(searchFilter, nameof(searchFilter));
            AssertionHelper.NotNull(propertyNames, nameof(propertyNames));

            return SearchAsync(searchFilter, propertyNames.ToList(), null);
        }

        /// <inheritdoc />
        public Task<ActiveDirectorySearchResponse> SearchAsync(string searchFilter, IEnumerable<string> propertyNames, IActiveDirectorySearchLimitCriteria limitCriteria)
        {
            AssertionHelper.NotNullOrEmpty(searchFilter, nameof(searchFilter));
            AssertionHelper.NotNull(propertyNames, nameof(propertyNames));
            AssertionHelper.NotNull(limitCriteria, nameof(limitCriteria));

            return SearchAsync(searchFilter, propertyNames.ToList(), limitCriteria);
        }

        /// <inheritdoc />
        public Task<ActiveDirectorySearchResponse> SearchAsync(ActiveDirectorySearchContext searchContext)
        {
            AssertionHelper.NotNull(searchContext, nameof(searchContext));

            return SearchAsync(searchContext.SearchFilter, searchContext.PropertyNames, searchContext.LimitCriteria);
        }

        /// <inheritdoc />
        public async Task<string> GetStringPropertyAsync(string searchFilter, string propertyName)
        {
            AssertionHelper.NotNullOrEmpty(searchFilter, nameof(searchFilter));
            AssertionHelper.NotNullOrEmpty(propertyName, nameof(propertyName));

            ActiveDirectorySearchResponse response = await SearchAsync(searchFilter, new[] { propertyName }, null).ConfigureAwait(false);
            ActiveDirectorySearchEntry entry = response.Results.FirstOrDefault();

            if (entry == null)
            {
                throw new ActiveDirectoryException(string.Format("No Active Directory object matches search filter '{0}'.", searchFilter), ActiveDirectoryFailureReason.AccountNotFound);
            }

            return entry.Properties.TryGetValue(propertyName, out ActiveDirectorySearchProperty property) ? property.ValuesAsStrings.LastOrDefault() : null;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            if (!this.disposalFlag.TrySet())
            {
                return;
            }

            this.idleConnectionTimer.Dispose();
            CloseConnection();
        }

        public override string ToString()
        {
            return string.Format("[LDAP Connection Active Directory Searcher: Server='{0}', Port='{1}', Naming Context='{2}', Locator Flags='{3}']", this.serverName, this.serverPort, this.namingContext, this.locatorFlags);
        }

        private Task<ActiveDirectorySearchResponse> SearchAsync(string searchFilter, IReadOnlyList<string> propertyNames, IActiveDirectorySearchLimitCriteria limitCriteria)
        {
            this.disposalFlag.AssertNotDisposed("Cannot search with a disposed Active Directory searcher.");

            return this.searchOperationMonitor.ExecuteAsync(async state =>
            {
                DirectoryEntry searchRoot = await GetConnectionAsync().ConfigureAwait(false);

                Logger.Verbose("Performing LDAP search with filter '{0}', attributes '{1}' and limit '{2}' through searcher '{3}'.", searchFilter, string.Join(", ", propertyNames), limitCriteria, this);

                List<ActiveDirectorySearchEntry> entries;

                try
                {
                    entries = await Task.Run(() => this.ldapConnectionFactory.Search(searchRoot, searchFilter, System.DirectoryServices.SearchScope.Subtree, propertyNames, limitCriteria, this.timeout)).ConfigureAwait(false);
                }
                catch (ArgumentException exception)
                {
                    // ADSI refuses a malformed filter before it sends the request.
                    throw new ActiveDirectoryException(string.Format("The LDAP search filter '{0}' of searcher '{1}' is not valid.", searchFilter, this), exception, ActiveDirectoryFailureReason.InvalidSearchFilter);
                }
                catch (Exception exception) when (LdapExceptionTranslator.IsTranslatable(exception))
                {
                    ActiveDirectoryException translated = LdapExceptionTranslator.Translate(string.Format("The LDAP search with filter '{0}' through searcher '{1}' failed.", searchFilter, this), exception);

                    if (translated.FailureReason != ActiveDirectoryFailureReason.InvalidSearchFilter && translated.FailureReason != ActiveDirectoryFailureReason.NoSearchResultsFound)
                    {
                        // The connection may have been dropped by the server; the next search binds a new one.
                        CloseConnection();
                    }

                    throw translated;
                }
                finally
                {
                    ReleaseConnection();
                }

                return new ActiveDirectorySearchResponse(entries, null);
            }, searchFilter);
        }

        private Task<DirectoryEntry> GetConnectionAsync()
        {
            lock (this.syncRoot)
            {
                if (this.connection != null)
                {
                    this.activeRequests++;
                    return Task.FromResult(this.connection);
                }
            }

            return this.bindOperationMonitor.ExecuteAsync(async state =>
            {
                DirectoryEntry newConnection;

                try
                {
                    newConnection = this.ldapConnectionFactory.CreateLdapConnection(this.serverName, this.serverPort, this.locatorFlags, this.namingContext);
                }
                catch (Exception exception) when (LdapExceptionTranslator.IsTranslatable(exception))
                {
                    throw LdapExceptionTranslator.Translate(string.Format("Could not create an LDAP connection for searcher '{0}'.", this), exception);
                }

                try
                {
                    // Reading an attribute of the naming context connects and binds.
                    await Task.Run(() => newConnection.RefreshCache(new[] { "distinguishedName" })).ConfigureAwait(false);
                }
                catch (Exception exception) when (LdapExceptionTranslator.IsTranslatable(exception))
                {
                    newConnection.Dispose();
                    throw LdapExceptionTranslator.Translate(string.Format("Could not bind the LDAP connection of searcher '{0}'.", this), exception);
                }

                lock (this.syncRoot)
                {
                    if (this.disposalFlag.IsSet)
                    {
                        newConnection.Dispose();
                        throw new ObjectDisposedException(nameof(LdapConnectionActiveDirectorySearcher), "The Active Directory searcher was disposed while its connection was being bound.");
                    }

                    if (this.connection == null)
                    {
                        this.connection = newConnection;
                        Logger.Verbose("Bound new LDAP connection for searcher '{0}'.", this);
                    }
                    else
                    {
                        newConnection.Dispose();
                    }

                    this.activeRequests++;
                    this.idleConnectionTimer.Schedule();

                    return this.connection;
                }
            }, this.serverName);
        }

        private async Task InitializeConnectionAsync()
        {
            await GetConnectionAsync().ConfigureAwait(false);
            ReleaseConnection();
        }

        /// <summary>
        /// Marks the end of a request that <see cref="GetConnectionAsync"/> handed the connection to.
        /// </summary>
        private void ReleaseConnection()
        {
            lock (this.syncRoot)
            {
                this.activeRequests--;
                this.lastUsedUtc = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Closes the connection if no request has used it for the idle time; otherwise checks again later.
        /// </summary>
        private void CloseIdleConnection()
        {
            DirectoryEntry idleConnection = null;

            lock (this.syncRoot)
            {
                if (this.connection == null)
                {
                    return;
                }

                if (this.activeRequests == 0 && DateTime.UtcNow - this.lastUsedUtc >= this.connectionIdleTime)
                {
                    idleConnection = this.connection;
                    this.connection = null;
                }
            }

            if (idleConnection == null)
            {
                this.idleConnectionTimer.Schedule();
                return;
            }

            Logger.Verbose("Closing idle LDAP connection of searcher '{0}'.", this);
            idleConnection.Dispose();
        }

        private void CloseConnection()
        {
            DirectoryEntry oldConnection;

            lock (this.syncRoot)
            {
                oldConnection = this.connection;
                this.connection = null;
            }

            if (oldConnection != null)
            {
                Logger.Verbose("Closing LDAP connection of searcher '{0}'.", this);
                oldConnection.Dispose();
            }
        }
    }
}
