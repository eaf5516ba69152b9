/*
 * Runs one user directory search against a connector and turns the outcome into a single response.
 * ValidateSearchInput rejects an empty term with an ErrorResponse. DoPerformSearchAsync calls the
 * connector's user search and folds any thrown exception into the result's global errors.
 * GeneratePersistentResponse maps the first global error to an ErrorResponse or, when there is
 * none, converts each found user into a DirectoryUser. A private CancellationTokenSource supplies
 * the token for the connector call and is cancelled and disposed in OnComplete.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Faults;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Directory;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using CaldaVex.Core.Common;

namespace CaldaVex.Core.FrontEnd.UserServices.Search
{
    /// <summary>
    /// An asynchronous operation that performs user searching.
    /// </summary>
    internal sealed class SearchUsersAsyncOperation : AbstractSearchAsyncOperation<string, IncrementalOperationResult<string, User>>
    {
        /// <summary>
        /// <see cref="IConnector"/> that the search is performed against.
        /// </summary>
        private readonly IConnector connector;

        /// <summary>
        /// <see cref="CancellationTokenSource"/> that is used to cancel actions when this <see cref="SearchUsersAsyncOperation"/> completes.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// Creates a new <see cref="SearchUsersAsyncOperation"/> with the specified parameters.
        /// </summary>
        /// <param name="searchTerm">The query that this <see cref="SearchUsersAsyncOperation"/> should search based on.</param>
        /// <param name="connector">The <see cref="IConnector"/> that the search is performed against.</param>
        public SearchUsersAsyncOperation(string searchTerm, IConnector connector)
            : base(searchTerm)
        {
            // Null is rejected here, but an empty term gets through construction and is turned
            // away later by ValidateSearchInput.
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
            base.OnComplete();
            // The base completion runs first, and then CancelAndDispose is applied to the source
            // whose token the connector search received, which binds the search to this
            // operation's lifetime.
            this.cancellationTokenSource.CancelAndDispose();
        }

        /// <inheritdoc />
        protected override IPersistentResponse ValidateSearchInput(string searchInput)
        {
            AssertionHelper.NotNull(searchInput, nameof(searchInput));

            // Check that there is something in the request to search, if not we halt the search and return an error.
            if (string.IsNullOrEmpty(this.SearchInput))
            {
                // The check uses IsNullOrEmpty, so a whitespace-only term such as " " is not
                // rejected here. The error pairs SearchUsersFailed with
                // InvalidSearchUsersParameters, which is the same pair an ArgumentException from
                // the connector produces.
                Logger.Verbose("Returning error response for search for users request as the specified search term is empty.");
                return new ErrorResponse
                {
                    Error = ErrorType.SearchUsersFailed.ToString(),
                    Description = ErrorCode.InvalidSearchUsersParameters.ToString(),
                    Destination = this.SearchInput,
                };
            }
            // Null means the term passed validation and no error response is produced.
            return null;
        }

        /// <inheritdoc />
        protected override async Task<IncrementalOperationResult<string, User>> DoPerformSearchAsync(string searchInput)
        {
            AssertionHelper.NotNull(searchInput, nameof(searchInput));

            Logger.Verbose("Beginning performing user search with search term '{0}' by searching on the underlying connector.", this.SearchInput);

            try
            {
                // The progress callback does nothing, so incremental notifications are dropped and
                // only the final result is used.
                return await this.connector.SearchUsersAsync(searchInput, new SynchronousProgress<QueryProgressNotification<string, User>>(progress => { }), this.cancellationTokenSource.Token);
            }
            catch (Exception e)
            {
                // Any exception, cancellation included, becomes a result with no users, no per-key
                // errors and that exception as its only global error, so it is reported through
                // GeneratePersistentResponse and does not escape the task.
                return new IncrementalOperationResult<string, User>(
                    new ConcurrentDictionary<string, User>(),
                    new ConcurrentDictionary<string, Exception>(),
                    EnumerableUtilities.CreateEnumerable(e));
            }
        }

        /// <inheritdoc />
        protected override IPersistentResponse GeneratePersistentResponse(IncrementalOperationResult<string, User> searchQueryResult)
        {
            AssertionHelper.NotNull(searchQueryResult, nameof(searchQueryResult));

            if (searchQueryResult.GlobalErrors.Any())
            {
                // Only the first global error decides the response and any others are ignored. For
                // example, errors [TimeoutException, ArgumentException] yield TimedOut.
                var globalError = searchQueryResult.GlobalErrors.FirstOrDefault();

                // The first matching case wins, so an ArgumentNullException falls under the
                // ArgumentException case and an ObjectDisposedException under the
                // InvalidOperationException case. Unlike the group search, this switch has no
                // ConnectorException case.
                switch (globalError)
                {
                    case ArgumentException argumentException:
                        Logger.Error("Failed to perform user search as the search term '{0}' was invalid. See the exception for details.", globalError, this.SearchInput);
                        return new ErrorResponse
                        {
                            Error = ErrorType.SearchUsersFailed.ToString(),
                            Description = ErrorCode.InvalidSearchUsersParameters.ToString(),
                            Destination = this.SearchInput,
                        };
                    case UserSearchException searchException:
                        Logger.Error("Failed to perform user search for search term '{0}' as the search operation failed. See the exception for details", searchException, this.SearchInput);
                        // A ServiceBusy failure is reported to the client as TimedOut, and any
                        // other failure reason becomes Unspecified.
                        var responseError = searchException.FailureReason == SearchFailureReason.ServiceBusy ? ErrorCode.TimedOut : ErrorCode.Unspecified;

                        return new ErrorResponse
                        {
                            Error = ErrorType.SearchUsersFailed.ToString(),
                            Description = responseError.ToString(),
                            Destination = this.SearchInput,
                        };
                    case TimeoutException timeoutException:
                        Logger.Error("Failed to perform user search for search term '{0}' as the search operation timed out. See the exception for details.", globalError, this.SearchInput);
                        return new ErrorResponse
                        {
                            Error = ErrorType.SearchUsersFailed.ToString(),
                            Description = ErrorCode.TimedOut.ToString(),
                            Destination = this.SearchInput,
                        };
                    case InvalidOperationException invalidOperationException:
                        Logger.Error("Failed to perform user search for search term '{0}' as the underlying connector is not in a state that can perform a search. See the exception for details.", globalError, this.SearchInput);
                        return new ErrorResponse
                        {
                            Error = ErrorType.SearchUsersFailed.ToString(),
                            Description = ErrorCode.Unspecified.ToString(),
                            Destination = this.SearchInput,
                        };
                    case NotSupportedException notSupportedException:
                        Logger.Error("Failed to perform user search for search term '{0}' as the underlying connector does not support user search. See the exception for details.", globalError, this.SearchInput);
                        return new ErrorResponse
                        {
                            Error = ErrorType.SearchUsersFailed.ToString(),
                            Description = ErrorCode.NotSupported.ToString(),
                            Destination = this.SearchInput,
                        };
                    default:
                        Logger.Error("Failed to perform user search for search term '{0}' due to an expected reason. See the exception for details.", globalError, this.SearchInput);
                        return new ErrorResponse
                        {
                            Error = ErrorType.SearchUsersFailed.ToString(),
                            Description = ErrorCode.Unspecified.ToString(),
                            Destination = this.SearchInput,
                        };
                }
            }

            // This is reached only when there are no global errors. Each user in the result's
            // keyed collection is converted, the keys are dropped, and per-key errors are not
            // consulted.
            return new UserDirectoryResponse(searchQueryResult.Values.Values.Select(GetDirectoryUser).ToList());
        }

        /// <summary>
        /// Creates a new <see cref="DirectoryUser"/> instance from the specified <paramref name="user"/>.
        /// </summary>
        /// <param name="user">The user to generate the response model from.</param>
        /// <returns>The generated <see cref="DirectoryUser"/> instance.</returns>
        private static DirectoryUser GetDirectoryUser(User user)
        {
            // The display name and the email each come from the first metadata entry of their type
            // and are null when no such entry exists. Unlike group names, there is no fallback to
            // the ID; for example, metadata holding only an email gives a null DisplayName.
            AssertionHelper.NotNull(user, nameof(user));

            // Extract the display name
            var displayName = user.Metadata.OfType<DisplayNameMetadata>().FirstOrDefault()?.DisplayName;

            // Extract the email
            var email = user.Metadata.OfType<EmailAddressMetadata>().FirstOrDefault()?.EmailAddress;

            return new DirectoryUser
            {
                UserId = user.Id,
                DisplayName = displayName,
                Email = email,
            };
        }
    }
}
