/*
 * Serves user searches: each request builds an operation through the factory, runs it through a
 * shared operation buffer, and converts each result entry into a User with its inferred metadata
 * folded in. Progress reports are converted the same way before being forwarded. Disposing the
 * manager makes later searches fail their assertion and cancels everything held by the buffer.
 */
namespace CaldaVex.Core.Ucma.Contacts
{
    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Runtime;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    internal sealed class UserSearchManager : IUserSearchManager, IDisposable
    {
        private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;
        private readonly ISearchUsersAsyncOperationFactory searchUsersAsyncOperationFactory;
        /// <summary>
        /// Checked by SearchUsersAsync before any work starts; Dispose returns early once TrySet
        /// has already succeeded, so a second Dispose does nothing.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("User Search Manager");

        public UserSearchManager(
            ISimpleAsyncOperationBuffer asyncOperationBuffer,
            ISearchUsersAsyncOperationFactory searchUsersAsyncOperationFactory)
        {
            AssertionHelper.NotNull(asyncOperationBuffer, "asyncOperationBuffer");
            AssertionHelper.NotNull(searchUsersAsyncOperationFactory, "searchUsersAsyncOperationFactory");

            this.asyncOperationBuffer = asyncOperationBuffer;
            this.searchUsersAsyncOperationFactory = searchUsersAsyncOperationFactory;
        }

        public async Task<IncrementalOperationResult<string, User>> SearchUsersAsync(
            string searchTerm,
            IProgress<QueryProgressNotification<string, User>> progressHandler,
            CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(searchTerm, "searchTerm");
            this.disposalFlag.AssertNotDisposed("Cannot search for users as this instance has been disposed.");

            IProgress<QueryProgressNotification<string, UserSearchResultEntry>> searchOperationProgressHandler = null;
            // A null handler leaves the wrapper null, so the operation gets no progress handler.
            // System.Progress runs the callback on the synchronization context captured here, or
            // on the thread pool if there is none, so the caller's handler can run after this
            // method returns.
            if (progressHandler != null)
            {
                searchOperationProgressHandler = new Progress<QueryProgressNotification<string, UserSearchResultEntry>>(
                   queryProgressNotification =>
                   {
                       var queryProgressNotificationWithExtractedUsers = new QueryProgressNotification<string, User>(
                           ExtractUsersAndMergeMetadata(queryProgressNotification.Values),
                           queryProgressNotification.Errors);

                       progressHandler.Report(queryProgressNotificationWithExtractedUsers);
                   });
            }

            var operation = this.searchUsersAsyncOperationFactory.CreateSearchUsersAsyncOperation(
                searchTerm,
                searchOperationProgressHandler,
                cancellationToken);
            // Values are converted below, while per-key errors and global errors from the final
            // result pass through unchanged.
            var queryResult = await this.asyncOperationBuffer.EnqueueAsync(operation);

            // Convert IncrementalOperationResult<ValueOrError<UserSearchResultEntry>> into IncrementalOperationResult<ValueOrError<User>>
            // Extract the User from the UserSearchResultEntry which also contains any inferred metadata and merge the inferred metadata into the user
            return new IncrementalOperationResult<string, User>(
                ExtractUsersAndMergeMetadata(queryResult.Values),
                queryResult.Errors,
                queryResult.GlobalErrors);
        }

        public void Dispose()
        {
            if (!this.disposalFlag.TrySet())
            {
                return;
            }

            this.asyncOperationBuffer.CancelAll(true);
        }

        /// <summary>
        /// The output is keyed by each entry's User.Id, not by the input key. The user's own items
        /// come first and First is taken, so for each type they beat inferred ones: user [A1] with
        /// inferred [A2, B2] gives [A1, B2]. This is the reverse of MergeMetadata in the operation,
        /// where later items win. If two entries share a user id, Dictionary.Add throws
        /// ArgumentException.
        /// </summary>
        private static IReadOnlyDictionary<string, User> ExtractUsersAndMergeMetadata(
            IReadOnlyDictionary<string, UserSearchResultEntry> userIdsToSearchResultEntries)
        {
            AssertionHelper.NotNull(userIdsToSearchResultEntries, "userIdsToSearchResultEntries");

            var mergedSearchResultEntries = new Dictionary<string, User>();
            foreach (var searchResultEntry in userIdsToSearchResultEntries)
            {
                var userId = searchResultEntry.Value.User.Id;
                var inferredMetadata = searchResultEntry.Value.InferredMetadata;
                var mergedMetadata = searchResultEntry
                    .Value
                    .User
                    .Metadata
                    .Concat(inferredMetadata)
                    .GroupBy(metadata => metadata.GetType())
                    .Select(metadataType => metadataType.First());
                var mergedUserWithMetadata = new User(userId, mergedMetadata);
                mergedSearchResultEntries.Add(userId, mergedUserWithMetadata);
            }

            return mergedSearchResultEntries;
        }
    }
}
