using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Host.Data.Licensing;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    /// <summary>
    /// A <see cref="IEnabledUsersProvider"/> for UCMA.
    /// </summary>
    public sealed class UcmaEnabledUsersProvider : IEnabledUsersProvider
    {
        /// <summary>
        /// Page size for each directory request. Larger pages risk throttling by the directory,
        /// while smaller pages mean more paging round trips; for example, 3500 matches take four
        /// requests at 1000 per page.
        /// </summary>
        private static readonly IActiveDirectorySearchLimitCriteria ActiveDirectorySearchLimitCriteria = new PageSizeActiveDirectorySearchLimitCriteria(1000); // Going too big means we are at risk of getting throttled (5000 appears to be the max) but going too small will mean we have to issue more paging requests but in a timely fashion.
        private readonly IActiveDirectorySearcher activeDirectorySearcher;
        private readonly IStopwatchFactory stopwatchFactory;
        private readonly string searchFilter;

        /// <summary>
        /// Initializes a new instance of the <see cref="UcmaEnabledUsersProvider"/> class.
        /// </summary>
        /// <param name="activeDirectorySearcher">The Active Directory searcher.</param>
        /// <param name="searchFilterTemplateTransformer">The Active Directory search filter template transformer.</param>
        /// <param name="searchFilterTemplate">The Active Directory search filter template.</param>
        /// <param name="stopwatchFactory">The stopwatch factory.</param>
        public UcmaEnabledUsersProvider(IActiveDirectorySearcher activeDirectorySearcher, IActiveDirectorySearchFilterTemplateTransformer searchFilterTemplateTransformer, string searchFilterTemplate, IStopwatchFactory stopwatchFactory)
        {
            AssertionHelper.NotNull(activeDirectorySearcher, "activeDirectorySearcher");
            AssertionHelper.NotNull(searchFilterTemplateTransformer, "searchFilterTemplateTransformer");
            AssertionHelper.NotNullOrEmpty(searchFilterTemplate, "searchFilterTemplate");
            AssertionHelper.NotNull(stopwatchFactory, "stopwatchFactory");
            this.activeDirectorySearcher = activeDirectorySearcher;
            this.stopwatchFactory = stopwatchFactory;
            // The filter is built once in the constructor and reused for every count, so changes
            // to the template after construction are not picked up.
            this.searchFilter = searchFilterTemplateTransformer.GetSearchFilterToMatchAnySipEnabledObject(searchFilterTemplate);
        }

        /// <summary>
        /// Asynchronously counts the number of enabled users.
        /// </summary>
        /// <returns>A <see cref="Task{T}"/> whose <see cref="Task{T}.Result"/> contains the number of users who are both enabled and have UCMA enabled.</returns>
        /// <exception cref="EnabledUsersDiscoveryException">If the discovery of the enabled users failed.</exception>
        public async Task<int> CountEnabledUsersAsync()
        {
            try
            {
                var enabledUsersCount = 0;
                var stopWatch = this.stopwatchFactory.Create();
                stopWatch.Start();
                // No attributes are requested because only the number of entries is needed.
                var activeDirectoryEntries = await this.activeDirectorySearcher.SearchAsync(this.searchFilter, Enumerable.Empty<string>(), ActiveDirectorySearchLimitCriteria);
                // Split measures time since the previous split, so the first value covers only the
                // initial search.
                var activeDirectoryEntriedFirstTime = stopWatch.Split();
                enabledUsersCount += activeDirectoryEntries.Results.Count();
                // A null search context means the first page held every result, so no paging
                // requests are issued.
                if (activeDirectoryEntries.SearchContext == null)
                {
                    Logger.Verbose("Processing Active Directory search results for query '{0}' with no paging context by declaring results set size '{1}' as the enabled users count. The search time was '{2}' ms.", this.searchFilter, enabledUsersCount, activeDirectoryEntriedFirstTime.TotalInterval.TotalMilliseconds);
                    return enabledUsersCount;
                }

                Logger.Verbose("Processing Active Directory search results for query '{0}' with paging context '{1}' and results set size '{2}' by issuing next paging request. The initial search time was '{3}' ms.", this.searchFilter, activeDirectoryEntries.SearchContext, enabledUsersCount, activeDirectoryEntriedFirstTime.TotalInterval.TotalMilliseconds);
                while (true)
                {
                    var currentSearchContext = activeDirectoryEntries.SearchContext;
                    // Each page is fetched with the context returned by the previous page; the
                    // loop ends only when the searcher returns a null context.
                    activeDirectoryEntries = await this.activeDirectorySearcher.SearchAsync(currentSearchContext);
                    var activeDirectoryEntriedNextTime = stopWatch.Split();
                    var resultsCount = activeDirectoryEntries.Results.Count();
                    if (activeDirectoryEntries.SearchContext == null)
                    {
                        // The final page is logged before its count is added, so the log shows the
                        // running total before this page and the final total.
                        Logger.Verbose("Processing Active Directory search results for paging search with context '{0}' with no paging context by adding this results set size '{1}' to the current users count '{2}'. The time taken for the search was '{3}' ms. The total enabled users count will be declared as '{4}'.", currentSearchContext, resultsCount, enabledUsersCount, activeDirectoryEntriedNextTime.ToStringMilliseconds(), enabledUsersCount + resultsCount);
                        enabledUsersCount += resultsCount;
                        break;
                    }

                    Logger.Verbose("Processing Active Directory search results for paging search with context '{0}' with next paging context '{1}' by adding this results set size '{2}' to the current users count '{3}' and issuing next paging request. The time taken for the is currently '{4}' ms. The total enabled users count is currently '{5}'.", currentSearchContext, activeDirectoryEntries.SearchContext, resultsCount, enabledUsersCount, activeDirectoryEntriedNextTime.ToStringMilliseconds(), enabledUsersCount + resultsCount);
                    enabledUsersCount += resultsCount;
                }

                // Control reaches this return only by breaking out of the loop after the last page
                // has been added.
                return enabledUsersCount;
            }
            catch (InvalidOperationException exception)
            {
                // Both search failure types are wrapped in the same exception that the method
                // declares, so callers handle a single exception type; any other exception passes
                // through unwrapped.
                throw new EnabledUsersDiscoveryException("The enabled users count could not be determined as an Active Directory search request failed. See the inner exception for details.", exception);
            }
            catch (ActiveDirectoryException exception)
            {
                throw new EnabledUsersDiscoveryException("The enabled users count could not be determined as an Active Directory search request failed. See the inner exception for details.", exception);
            }
        }

        /// <summary>
        /// Returns a <see cref="string"/> that represents the current <see cref="object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="string"/> that represents the current <see cref="object"/>.
        /// </returns>
        public override string ToString()
        {
            return string.Format("[UCMA Enabled Users Provider: Search Filter='{0}', Active Directory Searcher='{1}']", this.searchFilter, this.activeDirectorySearcher);
        }
    }
}
