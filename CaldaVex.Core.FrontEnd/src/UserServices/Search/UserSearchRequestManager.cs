using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Search
{
    /// <summary>
    /// A manager for requests to search for users.
    /// </summary>
    internal sealed class UserSearchRequestManager : AbstractSearchRequestManager<SearchForUsersRequest, string>
    {
        /// <summary>
        /// Creates a new <see cref="UserSearchRequestManager"/> with the specified parameters.
        /// </summary>
        /// <param name="searchAsyncOperationFactory">The factory to generate the specialised <see cref="AbstractSearchAsyncOperation{TSearchInput,TSearchResult}"/> instance.</param>
        /// <param name="asyncOperationBuffer">The buffer for executing the workload.</param>
        public UserSearchRequestManager(
            ISearchAsyncOperationFactory<string> searchAsyncOperationFactory,
            ISimpleAsyncOperationBuffer asyncOperationBuffer)
            : base(searchAsyncOperationFactory, asyncOperationBuffer)
        {
            // These checks run only after the base constructor has already received the arguments.
            AssertionHelper.NotNull(searchAsyncOperationFactory, nameof(searchAsyncOperationFactory));
            AssertionHelper.NotNull(asyncOperationBuffer, nameof(asyncOperationBuffer));
        }

        /// <inheritdoc />
        protected override string GenerateSearchInput(SearchForUsersRequest request)
        {
            AssertionHelper.NotNull(request, nameof(request));

            // The term is passed through unchanged; an empty or null term is rejected later by the
            // user search operation's validation.
            return request.SearchTerm;
        }
    }
}
