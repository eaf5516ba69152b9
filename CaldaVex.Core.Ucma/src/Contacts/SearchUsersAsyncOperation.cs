/*
 * Runs one user search as an incremental operation: it turns the raw term into criteria, queries
 * every configured searcher at once, and folds each searcher's progress reports into one result
 * set keyed by string through AddResults. When two reports carry values under the same key, their
 * user metadata and inferred metadata are merged type by type. A searcher's cancellation or
 * UserSearchException becomes a global error and does not end the operation. A bad term or any
 * other exception completes it with that exception. Otherwise Complete is called once all searches
 * have finished.
 */
namespace CaldaVex.Core.Ucma.Contacts
{
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Common;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    internal sealed class SearchUsersAsyncOperation :
        AbstractIncrementalAsyncOperation<string, UserSearchResultEntry>
    {
        private readonly string searchTerm;
        private readonly IUserSearchCriteriaProvider userSearchCriteriaProvider;
        private readonly IEnumerable<IUserSearcher> userSearchers;

        public SearchUsersAsyncOperation(
            string searchTerm,
            IUserSearchCriteriaProvider userSearchCriteriaProvider,
            IEnumerable<IUserSearcher> userSearchers,
            IProgress<QueryProgressNotification<string, UserSearchResultEntry>> progressHandler,
            CancellationToken cancellationToken) :
            base(progressHandler, cancellationToken)
        {
            AssertionHelper.NotNullOrEmpty(searchTerm, "searchTerm");
            AssertionHelper.NotNull(userSearchCriteriaProvider, "userSearchCriteriaProvider");
            AssertionHelper.NotNull(userSearchers, "userSearchers");

            this.searchTerm = searchTerm;
            this.userSearchCriteriaProvider = userSearchCriteriaProvider;
            this.userSearchers = userSearchers;
        }

        /// <summary>
        /// Ends the operation exactly once on each path: CompleteWithException when criteria cannot
        /// be built or the combined wait throws, and Complete after every searcher has returned.
        /// </summary>
        protected override async void DoProcess()
        {
            Logger.Verbose(
                "Beginning operation to search users by constructing search criteria from search term '{0}'.",
                this.searchTerm);

            // Build out the search criteria from the term entered by the user
            IUserSearchCriteria userSearchCriteria;
            // Only ArgumentException is treated as a bad term here. For example, the provider in
            // this project throws it for a term made only of spaces, which passes the
            // constructor's check but leaves no parts after splitting.
            try
            {
                userSearchCriteria = this.userSearchCriteriaProvider.GetUserSearchCriteria(this.searchTerm);
            }
            catch (ArgumentException e)
            {
                this.CompleteWithException(e);
                return;
            }

            Logger.Verbose(
                "Performing search on user searchers '{0}' with search criteria '{1}' obtained from search term '{2}'.",
                string.Join(", ", this.userSearchers),
                userSearchCriteria,
                this.searchTerm);

            // Query each user searcher by using its SearchUsersAsync method
            try
            {
                // ToList starts every search before the wait begins, with one
                // SafePerformSearchAsync call per searcher. Each task is paired with its searcher
                // so that HandleSearchCompletion can log which one finished. A searcher's
                // cancellation and UserSearchException are absorbed inside each task, so they
                // never reach the catch below.
                await TaskHelper.WhenAllCompleteOrFirstException(
                    this.userSearchers
                        .Select(userSearcher =>
                            new TaskStatePair<IUserSearcher>(
                                this.SafePerformSearchAsync(
                                    userSearcher,
                                    userSearchCriteria),
                                userSearcher))
                        .ToList(),
                    this.HandleSearchCompletion);
            }
            catch (Exception e)
            {
                this.CompleteWithException(e);
                return;
            }

            Logger.Verbose(
                "Handling completion of searches on all user searchers '{0}' with search criteria '{1}' obtained from search term '{2}' by declaring search operation as complete.",
                string.Join(", ", this.userSearchers),
                userSearchCriteria,
                this.searchTerm);

            this.Complete();
        }

        /// <summary>
        /// Combines two entries: the Id comes from the existing entry's user, and both metadata
        /// lists are merged with MergeMetadata so that the updated entry's items win per type. The
        /// result is always wrapped as a value.
        /// </summary>
        private static ValueOrError<UserSearchResultEntry> MergeResultsMetadata(
            UserSearchResultEntry existingSearchResultEntry,
            UserSearchResultEntry updatedSearchResultEntry)
        {
            AssertionHelper.NotNull(existingSearchResultEntry, "existingSearchResultEntry");
            AssertionHelper.NotNull(updatedSearchResultEntry, "updatedSearchResultEntry");

            var mergedMetadata = MergeMetadata(existingSearchResultEntry.User.Metadata, updatedSearchResultEntry.User.Metadata);
            var mergedInferredMetadata = MergeMetadata(existingSearchResultEntry.InferredMetadata, updatedSearchResultEntry.InferredMetadata);

            var mergedSearchResult =
                new UserSearchResultEntry(new User(existingSearchResultEntry.User.Id, mergedMetadata),
                    mergedInferredMetadata);

            return new ValueOrError<UserSearchResultEntry>(mergedSearchResult);
        }

        private static IEnumerable<IUserMetadata> MergeMetadata(
            IEnumerable<IUserMetadata> initialMetadata,
            IEnumerable<IUserMetadata> updatedMetadata)
        {
            AssertionHelper.NotNull(initialMetadata, "initialMetadata");
            AssertionHelper.NotNull(updatedMetadata, "updatedMetadata");

            // Groups items by their runtime type and keeps the last of each group, so an updated
            // item replaces an initial one of the same type; group order follows first appearance.
            // Initial [A1, B1] with updated [B2, C2] gives [A1, B2, C2]. The query is deferred and
            // runs again on each enumeration.
            var mergedMetadata = initialMetadata
                .Concat(updatedMetadata)
                .GroupBy(metadatum => metadatum.GetType())
                .Select(g => g.Last());
            return mergedMetadata;
        }

        /// <summary>
        /// Runs one searcher and sends its progress to OnSearchQueryProgress. Cancellation or
        /// UserSearchException is recorded as a global error so the other searchers carry on; any
        /// other exception escapes the returned task.
        /// </summary>
        private async Task<object> SafePerformSearchAsync(
            IUserSearcher userSearcher,
            IUserSearchCriteria userSearchCriteria)
        {
            AssertionHelper.NotNull(userSearcher, "userSearcher");
            AssertionHelper.NotNull(userSearchCriteria, "userSearchCriteria");

            try
            {
                await userSearcher.SearchUsersAsync(
                    userSearchCriteria, new SynchronousProgress<QueryProgressNotification<string, UserSearchResultEntry>>(this.OnSearchQueryProgress));
            }
            catch (OperationCanceledException oce)
            {
                Logger.Verbose(
                    "Handling cancellation of search with criteria '{0}' obtained from search term '{1}' using searcher '{2}' by adding global error to incremental operation.",
                    userSearchCriteria,
                    this.searchTerm,
                    userSearcher);
                this.AddGlobalError(oce);
            }
            catch (UserSearchException use)
            {
                Logger.Verbose(
                    "Handling failure to perform search with criteria '{0}' obtained from search term '{1}' using searcher '{2}' by adding global error to incremental operation.",
                    userSearchCriteria,
                    this.searchTerm,
                    userSearcher);
                this.AddGlobalError(use);
            }

            // Null is returned on every path that does not throw, so the task only tells the
            // caller that this searcher has finished, not how.
            return null;
        }

        /// <summary>
        /// Per-task completion callback; it only logs the searcher and how many searches are still
        /// running, and changes no state.
        /// </summary>
        private void HandleSearchCompletion(IUserSearcher userSearcher, int remainingSearches)
        {
            AssertionHelper.NotNull(userSearcher, "userSearcher");

            Logger.Verbose(
                "Handling completion of search on user searcher '{0}' by taking no action. There are '{1}' remaining searches to be completed for search term '{2}'.",
                userSearcher,
                remainingSearches,
                this.searchTerm);
        }

        /// <summary>
        /// Handles each progress report from any searcher. The lambda receives the key, an existing
        /// ValueOrError and an updated one, and returns the one to store.
        /// </summary>
        private void OnSearchQueryProgress(QueryProgressNotification<string, UserSearchResultEntry> queryProgressNotification)
        {
            AssertionHelper.NotNull(queryProgressNotification, "queryProgressNotification");

            var searchResultEntries = queryProgressNotification.Values;

            Logger.Verbose(
                "Handling query progress notification from user search by adding '{0}' results for search term '{1}'.",
                searchResultEntries.Count,
                this.searchTerm);

            this.AddResults(
                searchResultEntries,
                (string _, ValueOrError<UserSearchResultEntry> existingValueOrError, ValueOrError<UserSearchResultEntry> updatedValueOrError) =>
                {
                    // Keeps the existing entry when the update has no value, takes the update when
                    // the existing one has none, and merges metadata only when both have values.
                    return !updatedValueOrError.HasValue
                        ? existingValueOrError
                        : !existingValueOrError.HasValue 
                            ? updatedValueOrError 
                            : MergeResultsMetadata(existingValueOrError.Value, updatedValueOrError.Value);
                });
        }
    }
}
