/*
 * Routes a group-chat history search to one of four search kinds based on the runtime type of the
 * options object. It validates those options, builds the matching operation through a factory and
 * runs it on a shared operation buffer. Every successful path ends by handing the per-group result
 * tasks to a combining operation, also run on that buffer, which reports progress and results
 * keyed by chat id. Disposal cancels whatever the buffer still holds, and each search first checks
 * that disposal has not happened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors.Search;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
    /// <summary>
    /// Holds only injected collaborators and a disposal flag, so concurrent searches share one
    /// buffer and a single Dispose call affects all of them.
    /// </summary>
    internal sealed class GroupHistorySearchManager : IGroupHistorySearchManager, IDisposable
    {
        /// <summary>
        /// TrySet gates Dispose, so the buffer is cancelled only on the call where the flag is
        /// first set, not on repeated calls.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("GroupHistorySearchManager");
        private readonly IHistorySearchOptionsValidator historySearchOptionsValidator;
        private readonly ISimpleAsyncOperationBuffer operationBuffer;
        private readonly ISearchGroupHistoryAsyncOperationFactory searchGroupHistoryAsyncOperationFactory;

        public GroupHistorySearchManager(
            IHistorySearchOptionsValidator historySearchOptionsValidator, 
            ISimpleAsyncOperationBuffer operationBuffer,
            ISearchGroupHistoryAsyncOperationFactory searchGroupHistoryAsyncOperationFactory)
        {
            // Null collaborators fail here at construction rather than later inside a search.
            AssertionHelper.NotNull(historySearchOptionsValidator, "historySearchOptionsValidator");
            AssertionHelper.NotNull(operationBuffer, "operationBuffer");
            AssertionHelper.NotNull(searchGroupHistoryAsyncOperationFactory, "searchGroupHistoryAsyncOperationFactory");

            this.historySearchOptionsValidator = historySearchOptionsValidator;
            this.operationBuffer = operationBuffer;
            this.searchGroupHistoryAsyncOperationFactory = searchGroupHistoryAsyncOperationFactory;
        }

        public void Dispose()
        {
            if (this.disposalFlag.TrySet())
            {
                // Cancels all operations held by the shared buffer, including those belonging to
                // searches whose callers are still awaiting.
                this.operationBuffer.CancelAll(true);
            }
        }

        public async Task<IncrementalOperationResult<string, HistorySearchResultSet>> SearchHistoryAsync(
            HistorySearchOptions options, IProgress<QueryProgressNotification<string, HistorySearchResultSet>> progressHandler, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(options, "options");
            // The null check runs before the disposal check, so a null options argument throws
            // even on a disposed instance.
            AssertDisposed("SearchHistoryAsync");

            // Dispatch uses the runtime type; options of any other type reach the
            // ArgumentException below, whose message embeds the options' ToString text.
            if (options is CriteriaHistorySearchOptions)
            {
                return await SearchCriteriaHistoryAsync((CriteriaHistorySearchOptions)options, progressHandler, cancellationToken);
            }
            
            if (options is ContiguousHistorySearchOptions)
            {
                return await SearchContiguousHistoryAsync((ContiguousHistorySearchOptions)options, progressHandler, cancellationToken);
            }
            
            throw new ArgumentException(string.Format("Cannot search with unrecognized history search options '{0}'.", options));
        }

        /// <summary>
        /// Throws through the disposal flag once Dispose has run, putting the operation name into
        /// the message.
        /// </summary>
        private void AssertDisposed(string operationName)
        {
            AssertionHelper.NotNull(operationName, "operationName");
            this.disposalFlag.AssertNotDisposed("Cannot perform operation '" + operationName + "' as this instance has been disposed.");
        }

        private async Task<IncrementalOperationResult<string, HistorySearchResultSet>> SearchCriteriaHistoryAsync(
            CriteriaHistorySearchOptions options, IProgress<QueryProgressNotification<string, HistorySearchResultSet>> progressHandler, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(options, "options");
            // At least one of these casts must succeed. Validation runs before anything is
            // enqueued, so invalid options throw without starting any search.
            var initialCriteriaOptions = options as InitialCriteriaHistorySearchOptions;
            var pagingCriteriaOptions = options as PagingCriteriaHistorySearchOptions;

            if (initialCriteriaOptions == null && pagingCriteriaOptions == null)
            {
                throw new ArgumentException(string.Format("Cannot search with unrecognized history search options '{0}'.", options));
            }

            if (initialCriteriaOptions != null)
            {
                this.historySearchOptionsValidator.AssertValid(initialCriteriaOptions);
            }

            if (pagingCriteriaOptions != null)
            {
                this.historySearchOptionsValidator.AssertValid(pagingCriteriaOptions);
            }

            if (initialCriteriaOptions != null)
            {
                return await SearchInitialCriteriaHistoryAsync(initialCriteriaOptions, progressHandler, cancellationToken);
            }

            return await SearchPagingCriteriaHistoryAsync(pagingCriteriaOptions, progressHandler, cancellationToken);
        }

        private async Task<IncrementalOperationResult<string, HistorySearchResultSet>> SearchInitialCriteriaHistoryAsync(
            InitialCriteriaHistorySearchOptions initialCriteriaOptions, IProgress<QueryProgressNotification<string, HistorySearchResultSet>> progressHandler, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(initialCriteriaOptions, "initialCriteriaOptions");
            // Each chat id is normalized to a group URI. Duplicate ids are not removed and each
            // one yields its own queued search, while an empty ChatIds list passes an empty set on
            // to the combining operation.
            var searchGroupIds = initialCriteriaOptions.ChatIds
                .Select(c => ChatIdHelper.CreateNormalizedUri(c, ChatType.Group))
                .ToList();

            // ToList forces every per-group search to be enqueued now. Without it, the deferred
            // Select would enqueue searches only when the pairs were enumerated, and again on each
            // later enumeration. Pairs are keyed by the normalized URI's AbsoluteUri, whereas the
            // paging and contiguous paths key by the caller's raw ChatId.
            var groupSearchTaskPairs = searchGroupIds
                .Select(groupUri => new KeyValuePair<string, Task<HistorySearchResultSet>>(
                    groupUri.AbsoluteUri, this.operationBuffer.EnqueueAsync(
                        this.searchGroupHistoryAsyncOperationFactory.CreateInitialCriteriaSearchGroupAsyncOperation(
                            groupUri, initialCriteriaOptions, cancellationToken)))).ToList();

            // The combining operation receives tasks that are already queued, so it waits on them
            // rather than starting them.
            var getIncrementalOp = this.searchGroupHistoryAsyncOperationFactory
                .CreateSearchGroupsHistoryAsyncOperation(groupSearchTaskPairs, progressHandler, cancellationToken);

            // The combining operation runs on the same buffer as the searches it waits on.
            return await this.operationBuffer.EnqueueAsync(getIncrementalOp);
        }

        /// <summary>
        /// This method is not async, but its caller awaits the returned task, so an exception
        /// thrown here still faults the caller's task.
        /// </summary>
        private Task<IncrementalOperationResult<string, HistorySearchResultSet>> SearchPagingCriteriaHistoryAsync(
            PagingCriteriaHistorySearchOptions pagingCriteriaOptions, IProgress<QueryProgressNotification<string, HistorySearchResultSet>> progressHandler, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(pagingCriteriaOptions, "pagingCriteriaOptions");
            // The normalized group URI drives the search, but the raw ChatId is passed on as the
            // result key.
            var groupSearchId = ChatIdHelper.CreateNormalizedUri(pagingCriteriaOptions.ChatId, ChatType.Group);
            var pagingSearchOperation = this.searchGroupHistoryAsyncOperationFactory.CreatePagingSearchGroupHistoryAsyncOperation(groupSearchId, pagingCriteriaOptions, cancellationToken);
            return WrapSearchAsIncrementalOperationAsync(pagingCriteriaOptions.ChatId, pagingSearchOperation, progressHandler, cancellationToken);
        }

        private Task<IncrementalOperationResult<string, HistorySearchResultSet>> SearchContiguousHistoryAsync(
            ContiguousHistorySearchOptions options, IProgress<QueryProgressNotification<string, HistorySearchResultSet>> progressHandler, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(options, "options");
            var contextualOptions = options as ContextualHistorySearchOptions;
            var pagingOptions = options as PagingContiguousHistorySearchOptions;

            if (contextualOptions == null && pagingOptions == null)
            {
                throw new ArgumentException(string.Format("Cannot search with unrecognized history search options '{0}'.", options));
            }

            if (contextualOptions != null)
            {
                this.historySearchOptionsValidator.AssertValid(contextualOptions);
            }

            if (pagingOptions != null)
            {
                this.historySearchOptionsValidator.AssertValid(pagingOptions);
            }

            // The message id type is checked only after the options pass validation.
            if (!(options.MessageId is PersistentGroupMessageId))
            {
                throw new ArgumentException("The given message ID is not of a recognized type.");
            }

            var groupSearchId = ChatIdHelper.CreateNormalizedUri(options.ChatId, ChatType.Group);  
            // When contextualOptions is null, the earlier check guarantees pagingOptions is set,
            // so the paging branch never receives null.
            var searchOperation = contextualOptions  != null 
                ? this.searchGroupHistoryAsyncOperationFactory.CreateContextualSearchHistoryOperation(groupSearchId, contextualOptions, cancellationToken)
                : this.searchGroupHistoryAsyncOperationFactory.CreatePagingContiguousSearchGroupHistoryAsyncOperation(groupSearchId, pagingOptions, cancellationToken);

            return WrapSearchAsIncrementalOperationAsync(options.ChatId, searchOperation, progressHandler, cancellationToken);
        }

        /// <summary>
        /// Wraps one search as a single-entry set so paging and contiguous searches return the same
        /// incremental result shape as a multi-group criteria search.
        /// </summary>
        private Task<IncrementalOperationResult<string, HistorySearchResultSet>> WrapSearchAsIncrementalOperationAsync(
            string chatId, IAsyncOperation<HistorySearchResultSet> operation, IProgress<QueryProgressNotification<string, HistorySearchResultSet>> progressHandler, CancellationToken cancellationToken)
        {
            // The inner search is enqueued first so that its task exists when it is paired with
            // chatId for the combining operation.
            var enqueuedOp = this.operationBuffer.EnqueueAsync(operation);
            var searchOperation = this.searchGroupHistoryAsyncOperationFactory
                .CreateSearchGroupsHistoryAsyncOperation(
                    new KeyValuePair<string, Task<HistorySearchResultSet>>(chatId, enqueuedOp).ToEnumerable(),
                    progressHandler, cancellationToken);

            // The returned task completes only when the combining operation itself finishes on the
            // buffer.
            return this.operationBuffer.EnqueueAsync(searchOperation);
        }
    }
}
