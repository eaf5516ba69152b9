/*
 * Runs one group directory search against a connector and turns the outcome into a single response
 * for the client. ValidateSearchInput accepts any non-null term. DoPerformSearchAsync calls the
 * connector's group search and folds any thrown exception into the result's global errors.
 * GeneratePersistentResponse then maps those errors to an ErrorResponse or, when there are none,
 * converts each found group into a protocol DirectoryGroup. A private CancellationTokenSource
 * supplies the token for the connector call and is cancelled and disposed in OnComplete.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Connectors.Search;
using CaldaVex.Core.Collaboration.Model.Groups;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Faults;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Directory;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using DirectoryGroup = CaldaVex.Core.Collaboration.Model.Groups.DirectoryGroup;
using CaldaVex.Core.Common;

namespace CaldaVex.Core.FrontEnd.UserServices.Search
{
    /// <summary>
    /// An asynchronous operation that performs group searching.
    /// </summary>
    internal sealed class SearchGroupsAsyncOperation : AbstractSearchAsyncOperation<string, IncrementalOperationResult<string, DirectoryGroup>>
    {
        /// <summary>
        /// <see cref="IConnector"/> that the search is performed against.
        /// </summary>
        private readonly IConnector connector;

        /// <summary>
        /// <see cref="CancellationTokenSource"/> that is used to cancel actions when this <see cref="SearchGroupsAsyncOperation"/> completes.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// Creates a new <see cref="SearchGroupsAsyncOperation"/> with the specified parameters.
        /// </summary>
        /// <param name="searchTerm">The query that this <see cref="SearchGroupsAsyncOperation"/> should search based on.</param>
        /// <param name="connector">The <see cref="IConnector"/> that the search is performed against.</param>
        public SearchGroupsAsyncOperation(string searchTerm, IConnector connector)
            : base(searchTerm)
        {
            // The term is checked only for null, so an empty string is accepted here and also
            // passes ValidateSearchInput.
            AssertionHelper.NotNull(searchTerm, nameof(searchTerm));
            AssertionHelper.NotNull(connector, nameof(connector));

            this.connector = connector;

            // Each operation owns its own token source, so cancelling it affects only the
            // connector call started by this instance.
            this.cancellationTokenSource = new CancellationTokenSource();
        }

        /// <inheritdoc />
        protected override void OnComplete()
        {
            // The base completion logic runs first, and then CancelAndDispose is applied to the
            // source whose token was given to the connector search.
            base.OnComplete();
            this.cancellationTokenSource.CancelAndDispose();
        }

        /// <inheritdoc />
        protected override IPersistentResponse ValidateSearchInput(string searchInput)
        {
            AssertionHelper.NotNull(searchInput, nameof(searchInput));

            // Returning null raises no validation error, so any non-null term, including an empty
            // one, goes on to the search; the user search operation returns an ErrorResponse here
            // for an empty term instead.
            return null;
        }

        /// <inheritdoc />
        protected override async Task<IncrementalOperationResult<string, DirectoryGroup>> DoPerformSearchAsync(string searchInput)
        {
            AssertionHelper.NotNull(searchInput, nameof(searchInput));

            Logger.Verbose("Beginning performing group search with search term '{0}' by searching on the underlying connector.", this.SearchInput);

            try
            {
                // The progress callback does nothing, so incremental notifications from the
                // connector are dropped and only the final result is used; the token lets
                // OnComplete cancel the call.
                return await this.connector.SearchGroupsAsync(searchInput, new SynchronousProgress<QueryProgressNotification<string, DirectoryGroup>>(progress => { }), this.cancellationTokenSource.Token);
            }
            catch (Exception e)
            {
                // Any exception, cancellation included, becomes a result with no groups, no
                // per-key errors and that exception as its only global error, so
                // GeneratePersistentResponse reports it as an ErrorResponse and the exception does
                // not escape the task.
                return new IncrementalOperationResult<string, DirectoryGroup>(
                    new ConcurrentDictionary<string, DirectoryGroup>(),
                    new ConcurrentDictionary<string, Exception>(),
                    EnumerableUtilities.CreateEnumerable(e));
            }
        }

        /// <inheritdoc />
        protected override IPersistentResponse GeneratePersistentResponse(IncrementalOperationResult<string, DirectoryGroup> result)
        {
            AssertionHelper.NotNull(result, nameof(result));

            // The global errors are copied to a list once so they can be counted; an empty list
            // skips straight to building the group list.
            var globalErrors = result.GlobalErrors.ToList();
            if (globalErrors.Any())
            {
                var firstError = result.GlobalErrors.First();
                // A single error is matched by its own type. Two or more errors are wrapped in an
                // AggregateException, which matches none of the specific cases and lands in
                // default; for example, a TimeoutException plus a NotSupportedException gives
                // Unspecified, not TimedOut or NotSupported.
                var returnedError = globalErrors.Count == 1 ? firstError : new AggregateException("Experienced multiple failures when searching groups, see the inner exceptions for details.", globalErrors);

                // Cases are tried from top to bottom and the first type match wins, so an
                // ArgumentNullException takes the ArgumentException case and an
                // ObjectDisposedException takes the InvalidOperationException case. Every branch
                // reports RequestGroupListFailed with the search term as Destination; only
                // Description differs (TimedOut, NotSupported, ServerError or Unspecified).
                switch (returnedError)
                {
                    case ArgumentException argumentException:
                        Logger.Error("Failed to perform group search as the search term '{0}' was invalid. See the exception for details.", returnedError, this.SearchInput);
                        return new ErrorResponse
                        {
                            Error = ErrorType.RequestGroupListFailed.ToString(),
                            Description = ErrorCode.Unspecified.ToString(),
                            Destination = this.SearchInput,
                        };
                    case GroupSearchException searchException:
                        Logger.Error("Failed to perform group search for search term '{0}' as the search operation failed. See the exception for details.", searchException, this.SearchInput);
                        return new ErrorResponse
                        {
                            Error = ErrorType.RequestGroupListFailed.ToString(),
                            Description = ErrorCode.Unspecified.ToString(),
                            Destination = this.SearchInput,
                        };
                    case TimeoutException timeoutException:
                        Logger.Error("Failed to perform group search for search term '{0}' as the search operation timed out. See the exception for details.", returnedError, this.SearchInput);
                        return new ErrorResponse
                        {
                            Error = ErrorType.RequestGroupListFailed.ToString(),
                            Description = ErrorCode.TimedOut.ToString(),
                            Destination = this.SearchInput,
                        };
                    case InvalidOperationException invalidOperationException:
                        Logger.Error("Failed to perform group search for search term '{0}' as the underlying connector is not in a state that can perform a search. See the exception for details.", returnedError, this.SearchInput);
                        return new ErrorResponse
                        {
                            Error = ErrorType.RequestGroupListFailed.ToString(),
                            Description = ErrorCode.Unspecified.ToString(),
                            Destination = this.SearchInput,
                        };
                    case NotSupportedException notSupportedException:
                        Logger.Error("Failed to perform group search for search term '{0}' as the underlying connector does not support group search. See the exception for details.", returnedError, this.SearchInput);
                        return new ErrorResponse
                        {
                            Error = ErrorType.RequestGroupListFailed.ToString(),
                            Description = ErrorCode.NotSupported.ToString(),
                            Destination = this.SearchInput,
                        };
                    case ConnectorException connectorException:
                        Logger.Error("Failed to perform group search for search term '{0}' due to an error on the underlying connector. See the exception for details.", returnedError, this.SearchInput);
                        return new ErrorResponse
                        {
                            Error = ErrorType.RequestGroupListFailed.ToString(),
                            Description = ErrorCode.ServerError.ToString(),
                            Destination = this.SearchInput,
                        };
                    default:
                        Logger.Error("Failed to perform group search for search term '{0}' due to an unexpected error. See the exception for details.", returnedError, this.SearchInput);
                        return new ErrorResponse
                        {
                            Error = ErrorType.RequestGroupListFailed.ToString(),
                            Description = ErrorCode.Unspecified.ToString(),
                            Destination = this.SearchInput,
                        };
                }
            }

            // This is reached only when there are no global errors. The groups are taken from the
            // values of the result's keyed collection, the keys are dropped, and each group
            // becomes a protocol DirectoryGroup; per-key errors are not consulted.
            return new GroupDirectoryResponse(result.Values.Values.Select(g => GetGroup(g.GroupId, g.Metadata)).ToList());
        }

        /// <summary>
        /// Generates a directory group response model from the specified group ID and the provided metadata.
        /// </summary>
        /// <param name="groupId">The unique identifier of the group.</param>
        /// <param name="metadata">The already-acquired metadata of the group.</param>
        /// <returns>The generated directory group response model.</returns>
        private static Protocol.Model.Directory.DirectoryGroup GetGroup(string groupId, IEnumerable<IGroupMetadata> metadata)
        {
            // The return type is written fully qualified because the DirectoryGroup alias at the
            // top of the file refers to the connector's group model, not the protocol one.
            AssertionHelper.NotNull(groupId, nameof(groupId));
            AssertionHelper.NotNull(metadata, nameof(metadata));

            // The name falls back to the group ID when no NameMetadata is present, while topic and
            // environment stay null when their metadata is absent.
            var groupName = groupId;
            string topic = null;
            string environmentName = null;

            // A later entry of the same type overwrites an earlier one, and other metadata types
            // are ignored. For example, Name A, Topic T, Name B gives GroupName B, Topic T and a
            // null EnvironmentName.
            foreach (var entry in metadata)
            {
                switch (entry)
                {
                    case NameMetadata n:
                        groupName = n.Name;
                        break;
                    case TopicMetadata t:
                        topic = t.Topic;
                        break;
                    case EnvironmentMetadata e:
                        environmentName = e.EnvironmentName;
                        break;
                }
            }

            return new Protocol.Model.Directory.DirectoryGroup
            {
                GroupId = groupId,
                GroupName = groupName,
                Topic = topic,
                EnvironmentName = environmentName,
            };
        }
    }
}
