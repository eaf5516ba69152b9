using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Search
{
    /// <summary>
    /// A factory to create instances of <see cref="SearchGroupsAsyncOperation"/> for a specified query and underlying <see cref="IConnector"/>.
    /// </summary>
    internal sealed class SearchGroupsAsyncOperationFactory : ISearchAsyncOperationFactory<string>
    {
        /// <summary>
        /// <see cref="IConnector"/> that the search is performed against.
        /// </summary>
        private readonly IConnector connector;

        /// <summary>
        /// Creates a new <see cref="SearchGroupsAsyncOperationFactory"/> with the specified parameters.
        /// </summary>
        /// <param name="connector">The <see cref="IConnector"/> that the search is performed against.</param>
        public SearchGroupsAsyncOperationFactory(IConnector connector)
        {
            AssertionHelper.NotNull(connector, nameof(connector));

            this.connector = connector;
        }

        /// <inheritdoc />
        public IAsyncOperation<IPersistentResponse> CreateSearchAsyncOperation(string searchInput, string searchId, string chatId)
        {
            AssertionHelper.NotNull(searchInput, nameof(searchInput));

            // Each call builds a new operation with its own cancellation source; searchId and
            // chatId are not used for group search.
            return new SearchGroupsAsyncOperation(searchInput, this.connector);
        }
    }
}
