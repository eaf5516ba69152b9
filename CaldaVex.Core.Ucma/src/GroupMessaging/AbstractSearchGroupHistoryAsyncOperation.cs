using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Connectors.Search;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Session;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
    /// <summary>
    /// Abstract base class for all async operations that search non-federated history for a group.
    /// </summary>
    internal abstract class AbstractSearchGroupHistoryAsyncOperation<TSearchOptions> : AbstractAsyncOperation<HistorySearchResultSet> where TSearchOptions : HistorySearchOptions
    {
        private readonly Uri groupUri;
        private readonly TSearchOptions historySearchOptions;
        private readonly ICounter historySearchCounter;
        private readonly bool treatNullResultsAsEmpty;
        private readonly IDependencyResolver<IGroupChatEndpointCollection<IWrappedGroupChatEndpoint>> groupChatEndpointCollectionResolver;
        private readonly IGroupPoolAffinityAddressResolver groupPoolAffinityAddressResolver;

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractSearchGroupHistoryAsyncOperation{TSearchOptions}"/> class.
        /// </summary>
        /// <param name="groupUri">The URI of the group whose history will be searched.</param>
        /// <param name="historySearchOptions">Defines how group history will be queried.</param>
        /// <param name="historySearchCounter">Counter used to track relevant connector metrics.</param>
        /// <param name="treatNullResultsAsEmpty">Indicates if null results should be treated as empty.</param>
        /// <param name="groupChatEndpointCollectionResolver">Resolves the group chat endpoint collection being used by the connector.</param>
        /// <param name="groupPoolAffinityAddressResolver">Resolves the address of the group pool.</param>
        /// <param name="historySearchTypeConverter">The converter used for type conversion between internal and external representations of a history search for a group.</param>
        /// <param name="cancellationToken">The cancellation token that can be used to request cancellation of the asynchronous operation.</param>
        protected AbstractSearchGroupHistoryAsyncOperation(Uri groupUri, TSearchOptions historySearchOptions, ICounter historySearchCounter, bool treatNullResultsAsEmpty, IDependencyResolver<IGroupChatEndpointCollection<IWrappedGroupChatEndpoint>> groupChatEndpointCollectionResolver, IGroupPoolAffinityAddressResolver groupPoolAffinityAddressResolver, IHistorySearchTypeConverter historySearchTypeConverter, CancellationToken cancellationToken) : base(cancellationToken)
        {
            AssertionHelper.NotNull(groupUri, nameof(groupUri));
            AssertionHelper.NotNull(historySearchOptions, nameof(historySearchOptions));
            AssertionHelper.NotNull(historySearchCounter, nameof(historySearchCounter));
            AssertionHelper.NotNull(groupChatEndpointCollectionResolver, nameof(groupChatEndpointCollectionResolver));
            AssertionHelper.NotNull(groupPoolAffinityAddressResolver, nameof(groupPoolAffinityAddressResolver));
            AssertionHelper.NotNull(historySearchTypeConverter, nameof(historySearchTypeConverter));

            this.groupUri = groupUri;
            this.historySearchOptions = historySearchOptions;
            this.historySearchCounter = historySearchCounter;
            this.treatNullResultsAsEmpty = treatNullResultsAsEmpty;
            this.groupChatEndpointCollectionResolver = groupChatEndpointCollectionResolver;
            this.groupPoolAffinityAddressResolver = groupPoolAffinityAddressResolver;

            HistorySearchTypeConverter = historySearchTypeConverter;
        }

        /// <summary>
        /// Gets the converter used for type conversion between internal and external representations of a history search for a group.
        /// </summary>
        protected IHistorySearchTypeConverter HistorySearchTypeConverter { get; }

        /// <summary>
        /// Gets the <see cref="WrappedChatHistoryQueryOptions"/> instance that represents the specified search options.
        /// </summary>
        protected abstract WrappedChatHistoryQueryOptions GetQueryOptions(TSearchOptions options);

        /// <summary>
        /// Gets search history results from the wrapped API's results retrieved from the search result.
        /// </summary>
        protected abstract IEnumerable<HistorySearchResultSet> GetSearchHistoryResults(IEnumerable<WrappedChatHistoryResult> results, TSearchOptions options);

        /// <inheritdoc />
        protected override async void DoProcess()
        {
            // The whole sequence sits in one try block because this is async void, so any
            // exception that escaped it would be raised on the synchronization context rather than
            // completing the operation.
            Logger.Verbose("Processing operation to search group history by mapping group '{0}' to its group chat pools.", groupUri);

            try
            {
                // The pool endpoint has to be resolved first, since the history query can only run
                // against the endpoint that hosts this group.
                var groupEndpoint = await GetHostingGroupChatEndpointAsync();
                var results = await QueryEndpointAsync(groupEndpoint);
                CompleteWithResult(results);
            }
            catch (ArgumentException argEx)
            {
                // Any exceptions thrown from a wrapper indicating a problem with the arguments used to initiate an operation
                CompleteWithException(new HistorySearchException($"Could not search group history for group '{groupUri}' as the search parameters are invalid; see the inner exception for details.", argEx, SearchFailureReason.InvalidSearchParameters));
            }
            catch (InvalidOperationException invOpEx)
            {
                // Any native operation failure when there is no connection to the server
                CompleteWithException(invOpEx);
            }
            catch (HistorySearchException ex)
            {
                // A HistorySearchException is passed through as-is, so the failure reason chosen
                // further down is kept. Any other exception type is caught below.
                CompleteWithException(ex);
            }
            catch (Exception ex)
            {
                // Any other exception completes the operation rather than escaping the async void method
                CompleteWithException(ex);
            }
        }

        private async Task<IWrappedGroupChatEndpoint> GetHostingGroupChatEndpointAsync()
        {
            try
            {
                // The group URI is normalized as a group chat ID before the lookup, so the
                // key used for the pool lookup has a consistent form.
                var normalizedChatId = ChatIdHelper.NormalizeAndValidate(groupUri.AbsoluteUri, ChatType.Group);
                var groupPoolAddress = await groupPoolAffinityAddressResolver.GetPoolAddressAsync(normalizedChatId);
                // A null endpoint from the collection is converted below into a ServiceUnavailable
                // failure instead of causing a null dereference later.
                var groupChatEndpoint = groupChatEndpointCollectionResolver.Dependency.GetEndpoint(new Uri(groupPoolAddress));

                return groupChatEndpoint ?? throw new HistorySearchException($"Could not search group history for group '{groupUri}' as the hosting group chat endpoint could not be resolved.", null, SearchFailureReason.CommunicationError);
            }
            catch (ArgumentException argEx)
            {
                // Any exceptions thrown from a wrapper indicating a problem with the arguments used to initiate an operation
                throw new HistorySearchException($"Could not search group history for group '{groupUri}' as the search parameters are invalid; see the inner exception for details.", argEx, SearchFailureReason.InvalidSearchParameters);
            }
            catch (InvalidOperationException invOpEx)
            {
                // Any native operation failure when there is no connection to the server
                throw new HistorySearchException($"Could not search group history for group '{groupUri}' as the underlying operation is not in a valid state; see the inner exception for details.", invOpEx, SearchFailureReason.CommunicationError);
            }
            catch (ResolveGroupPoolAddressException ex)
            {
                // A failure to resolve the pool address is reported as ServiceUnavailable, not as
                // bad parameters, because the search input itself was accepted.
                throw new HistorySearchException($"Could not search group history for group '{groupUri}' as the endpoint could not be resolved; see the inner exception for details.", ex, SearchFailureReason.CommunicationError);
            }
        }

        /// <summary>
        /// Queries the given wrapped Group Chat Messaging endpoint.
        /// </summary>
        /// <param name="endpoint">The wrapped Group Chat Messaging endpoint.</param>
        /// <returns>A <see cref="Task{TResult}"/> that will return a <see cref="HistorySearchResultSet"/> representing the history search results.</returns>
        private async Task<HistorySearchResultSet> QueryEndpointAsync(IWrappedGroupChatEndpoint endpoint)
        {
            // QueryEndpointAsync is only reached with the non-null result of
            // GetHostingGroupChatEndpointAsync, so this assertion guards later callers.
            AssertionHelper.NotNull(endpoint, nameof(endpoint));

            Logger.Verbose("Progressing operation to query chat history by querying group with ID '{0}' on endpoint '{1}'.", groupUri, endpoint);

            try
            {
                var queryOptions = GetQueryOptions(historySearchOptions);

                // The counter is incremented before the remote call, so it counts attempted
                // searches, including those that go on to fail.
                historySearchCounter.Increment();

                // Only this one group URI is queried. GetSearchHistoryResults is therefore
                // expected to yield at most one set, and SingleOrDefault throws if it yields more
                // than one.
                var results = await endpoint.GroupChatServices.QueryChatHistoryAsync(new[] { groupUri }, queryOptions);
                // Both an empty enumeration and a single null entry become an empty result set for
                // this group, so callers never receive null.
                var searchHistoryResult = GetSearchHistoryResults(results, historySearchOptions).SingleOrDefault() ?? new HistorySearchResultSet(groupUri.AbsoluteUri, Enumerable.Empty<IMessage>());

                return searchHistoryResult;
            }
            catch (ArgumentException argEx)
            {
                // Any exceptions thrown from a wrapper indicating a problem with the arguments used to initiate an operation
                throw new HistorySearchException("Failed to perform group history search as the search parameters are invalid. See the inner exception for details.", argEx, SearchFailureReason.InvalidSearchParameters);
            }
            catch (NullReferenceException nullEx) when (treatNullResultsAsEmpty)
            {
                // Sometimes the underlying native UCMA Group Messaging NuGet package API responds with an internal null reference exception that can be interpreted as
                // meaning that the end of the history results has been reached and an empty result should be returned.
                Logger.Verbose("Interpreting null reference exception from history search operation as indication that there are no more results by returning empty results. See the exception for details.", nullEx);

                // This catch applies only when treatNullResultsAsEmpty is set. Otherwise the next
                // clause reports the same exception as BadSearchParameters.
                return new HistorySearchResultSet(groupUri.AbsoluteUri, Enumerable.Empty<IMessage>());
            }
            catch (NullReferenceException nullEx)
            {
                // Without the empty-result option, the null reference is attributed to the search
                // parameters, not to the service being unavailable.
                throw new HistorySearchException("Failed to perform group history search as the search parameters caused the operation on the remote server to fail. See the inner exception for details.", nullEx, SearchFailureReason.InvalidSearchParameters);
            }
            catch (InvalidOperationException invOpEx)
            {
                // Any native operation failure when there is no connection to the server
                throw new InvalidOperationException("Failed to perform group history search as a connection to the server is not established. See the inner exception for details.", invOpEx);
            }
            catch (WrappedCommandFailedException wcfex)
            {
                // A busy server gets its own ServerBusy reason, so callers can tell it apart from
                // a command the server rejected.
                if (GroupChatErrorHelper.IsServerBusyException(wcfex))
                {
                    throw new HistorySearchException("Failed to perform group history search as the server is busy. See the inner exception for details.", wcfex, SearchFailureReason.ServiceBusy);
                }

                throw new HistorySearchException("Failed to search history because the server failed to process the command. See the inner exception for details.", wcfex, SearchFailureReason.RequestProcessingError);
            }
            catch (WrappedChatServerConnectionException wcsoex)
            {
                // This is rethrown as InvalidOperationException, not HistorySearchException,
                // matching the no-connection case above. DoProcess then passes it through
                // unchanged.
                throw new InvalidOperationException($"Failed to search history because the connection to the server is not established. See the inner exception for details.", wcsoex);
            }
            catch (WrappedRealTimeException wrtEx)
            {
                // Any wrapper exceptions that are captured but do not have a simple mapping to an internal connector exception, or should have a mapping but haven't due to incomplete implementation
                throw new HistorySearchException("Failed to search history. See the inner exception for details.", wrtEx, SearchFailureReason.Unknown);
            }
        }
    }
}
