using System;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Text;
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
    /// by the next search; a connection that fails a search is closed at once.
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
        private LdapConnection connection;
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

            return SearchAsync(searchFilter, propertyNames.ToList(), null, null);
        }

        /// <inheritdoc />
        public Task<ActiveDirectorySearchResponse> SearchAsync(string searchFilter, IEnumerable<string> propertyNames, IActiveDirectorySearchLimitCriteria limitCriteria)
        {
            AssertionHelper.NotNullOrEmpty(searchFilter, nameof(searchFilter));
            AssertionHelper.NotNull(propertyNames, nameof(propertyNames));
            AssertionHelper.NotNull(limitCriteria, nameof(limitCriteria));

            return SearchAsync(searchFilter, propertyNames.ToList(), limitCriteria, null);
        }

        /// <inheritdoc />
        public Task<ActiveDirectorySearchResponse> SearchAsync(ActiveDirectorySearchContext searchContext)
        {
            AssertionHelper.NotNull(searchContext, nameof(searchContext));

            return SearchAsync(searchContext.SearchFilter, searchContext.PropertyNames, searchContext.LimitCriteria, searchContext.PagingCookie);
        }

        /// <inheritdoc />
        public async Task<string> GetStringPropertyAsync(string searchFilter, string propertyName)
        {
            AssertionHelper.NotNullOrEmpty(searchFilter, nameof(searchFilter));
            AssertionHelper.NotNullOrEmpty(propertyName, nameof(propertyName));

            ActiveDirectorySearchResponse response = await SearchAsync(searchFilter, new[] { propertyName }, null, null).ConfigureAwait(false);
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

        private Task<ActiveDirectorySearchResponse> SearchAsync(string searchFilter, IReadOnlyList<string> propertyNames, IActiveDirectorySearchLimitCriteria limitCriteria, byte[] pagingCookie)
        {
            this.disposalFlag.AssertNotDisposed("Cannot search with a disposed Active Directory searcher.");

            return this.searchOperationMonitor.ExecuteAsync(async state =>
            {
                // With no attribute names LDAP returns all attributes; "1.1" asks for none (RFC 4511).
                string[] attributes = propertyNames.Count == 0 ? new[] { "1.1" } : propertyNames.ToArray();
                SearchRequest request;

                try
                {
                    request = new SearchRequest(this.namingContext, searchFilter, SearchScope.Subtree, attributes);
                    limitCriteria?.ApplyTo(request, pagingCookie);
                }
                catch (Exception exception) when (LdapExceptionTranslator.IsTranslatable(exception))
                {
                    throw LdapExceptionTranslator.Translate(string.Format("Could not make the LDAP search request with filter '{0}' for searcher '{1}'.", searchFilter, this), exception);
                }

                LdapConnection ldapConnection = await GetConnectionAsync().ConfigureAwait(false);

                Logger.Verbose("Performing LDAP search with filter '{0}', attributes '{1}' and limit '{2}' through searcher '{3}'.", searchFilter, string.Join(", ", attributes), limitCriteria, this);

                SearchResponse response;

                try
                {
                    response = await Task.Run(() => (SearchResponse)ldapConnection.SendRequest(request, this.timeout)).ConfigureAwait(false);
                }
                catch (DirectoryOperationException exception) when (exception.Response is SearchResponse partialResponse && exception.Response.ResultCode == ResultCode.SizeLimitExceeded)
                {
                    // A size limit ends the search early; the entries found up to the limit are the result.
                    response = partialResponse;
                }
                catch (Exception exception) when (LdapExceptionTranslator.IsTranslatable(exception))
                {
                    if (exception is LdapException)
                    {
                        // The connection may have been dropped by the server; the next search binds a new one.
                        CloseConnection();
                    }

                    throw LdapExceptionTranslator.Translate(string.Format("The LDAP search with filter '{0}' through searcher '{1}' failed.", searchFilter, this), exception);
                }
                finally
                {
                    ReleaseConnection();
                }

                List<ActiveDirectorySearchEntry> entries = response.Entries.Cast<SearchResultEntry>().Select(CreateSearchEntry).ToList();
                byte[] nextCookie = response.Controls.OfType<PageResultResponseControl>().Select(control => control.Cookie).FirstOrDefault();
                ActiveDirectorySearchContext nextContext = limitCriteria != null && nextCookie != null && nextCookie.Length > 0 ? new ActiveDirectorySearchContext(searchFilter, propertyNames, limitCriteria, nextCookie) : null;

                return new ActiveDirectorySearchResponse(entries, nextContext);
            }, searchFilter);
        }

        private static ActiveDirectorySearchEntry CreateSearchEntry(SearchResultEntry entry)
        {
            List<ActiveDirectorySearchProperty> properties = new List<ActiveDirectorySearchProperty>();

            foreach (string attributeName in entry.Attributes.AttributeNames)
            {
                DirectoryAttribute attribute = entry.Attributes[attributeName];
                List<byte[]> rawValues = new List<byte[]>();

                for (int i = 0; i < attribute.Count; i++)
                {
                    rawValues.Add(attribute[i] is byte[] bytes ? bytes : Encoding.UTF8.GetBytes(attribute[i].ToString()));
                }

                properties.Add(new ActiveDirectorySearchProperty(attribute.Name ?? attributeName, rawValues, rawValues.Select(value => Encoding.UTF8.GetString(value)).ToList()));
            }

            return new ActiveDirectorySearchEntry(entry.DistinguishedName, properties);
        }

        private Task<LdapConnection> GetConnectionAsync()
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
                LdapConnection newConnection;

                try
                {
                    newConnection = this.ldapConnectionFactory.CreateLdapConnection(this.serverName, this.serverPort, this.timeout, this.locatorFlags);
                }
                catch (Exception exception) when (LdapExceptionTranslator.IsTranslatable(exception))
                {
                    throw LdapExceptionTranslator.Translate(string.Format("Could not create an LDAP connection for searcher '{0}'.", this), exception);
                }

                try
                {
                    await Task.Run(() => newConnection.Bind()).ConfigureAwait(false);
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
            LdapConnection idleConnection = null;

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
            LdapConnection oldConnection;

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
