/*
 * Group search manager whose search input is simply the name taken from the client request. All
 * queuing and cancellation handling comes from AbstractSearchRequestManager.
 */
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Search {

    internal sealed class GroupSearchRequestManager : AbstractSearchRequestManager<SearchForGroupsRequest, string> {

        public GroupSearchRequestManager(
            ISearchAsyncOperationFactory<string> searchAsyncOperationFactory, ISimpleAsyncOperationBuffer asyncOperationBuffer )
        : base( searchAsyncOperationFactory, asyncOperationBuffer ) {
        }


        protected override string GenerateSearchInput( SearchForGroupsRequest request ) {
            AssertionHelper.NotNull( request, nameof( request ) );
            // A null or empty name is passed through unchanged to the operation factory.
            return request.Name;
        }
    }
}
