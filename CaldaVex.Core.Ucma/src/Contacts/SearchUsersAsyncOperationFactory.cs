/*
 * Creates search operations that share the criteria provider and the searchers given once at
 * construction, while each call supplies its own term, progress handler and cancellation token.
 */
namespace CaldaVex.Core.Ucma.Contacts
{
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Runtime;
    using System;
    using System.Collections.Generic;
    using System.Threading;

    internal sealed class SearchUsersAsyncOperationFactory : ISearchUsersAsyncOperationFactory
    {
        private readonly IUserSearchCriteriaProvider userSearchCriteriaProvider;
        private readonly IEnumerable<IUserSearcher> userSearchers;

        public SearchUsersAsyncOperationFactory(
            IUserSearchCriteriaProvider userSearchCriteriaProvider,
            IEnumerable<IUserSearcher> userSearchers)
        {
            AssertionHelper.NotNull(userSearchCriteriaProvider, "userSearchCriteriaProvider");
            AssertionHelper.NotNull(userSearchers, "userSearchers");

            this.userSearchCriteriaProvider = userSearchCriteriaProvider;
            this.userSearchers = userSearchers;
        }

        /// <summary>
        /// Builds a new operation on every call. The term is only null-checked here; the
        /// operation's constructor adds the check for an empty term.
        /// </summary>
        public IAsyncOperation<IncrementalOperationResult<string, UserSearchResultEntry>> CreateSearchUsersAsyncOperation(
            string searchTerm,
            IProgress<QueryProgressNotification<string, UserSearchResultEntry>> progressHandler,
            CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(searchTerm, "searchTerm");

            return new SearchUsersAsyncOperation(
                searchTerm,
                this.userSearchCriteriaProvider,
                this.userSearchers,
                progressHandler,
                cancellationToken);
        }
    }
}
