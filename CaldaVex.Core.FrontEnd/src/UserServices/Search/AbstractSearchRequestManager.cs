/*
 * Turns a client search request into a search operation, runs it through a shared operation buffer
 * and returns the operation's response. Subclasses decide only how a request becomes search input.
 * The factory builds the operation for that input together with the search and chat IDs. Disposal
 * cancels and detaches everything still in the buffer, and takes effect at most once.
 */
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.UserServices.Search {

    internal abstract class AbstractSearchRequestManager<TClientRequest, TSearchInput> : ISearchRequestManager<TClientRequest>, IDisposable
        where TClientRequest : class, IClientRequest
        where TSearchInput : class {

        /// <summary>
        /// Guards Dispose so the buffer is cancelled only on the first call.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag( "AbstractSearchRequestManager" );

        private readonly ISearchAsyncOperationFactory<TSearchInput> searchAsyncOperationFactory;
        private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;


        protected AbstractSearchRequestManager(
            ISearchAsyncOperationFactory<TSearchInput> searchAsyncOperationFactory, ISimpleAsyncOperationBuffer asyncOperationBuffer ) {
            AssertionHelper.NotNull( searchAsyncOperationFactory, nameof( searchAsyncOperationFactory ) );
            AssertionHelper.NotNull( asyncOperationBuffer, nameof( asyncOperationBuffer ) );
            
            this.searchAsyncOperationFactory = searchAsyncOperationFactory;
            this.asyncOperationBuffer = asyncOperationBuffer;
        }


        protected abstract TSearchInput GenerateSearchInput( TClientRequest request );
        
        public async Task<IPersistentResponse> SearchAsync( TClientRequest request, string chatId, string searchId ) {
            AssertionHelper.NotNull( request, nameof( request ) );
            Logger.Verbose( "Generating the search input by analyzing the client request '{0}'.", request );
            var searchInput = GenerateSearchInput( request );

            var searchAsyncOperation = searchAsyncOperationFactory.CreateSearchAsyncOperation( searchInput, searchId, chatId );
            try {
                // The buffer decides when the operation runs; this await ends with the operation's
                // response.
                return await asyncOperationBuffer.EnqueueAsync( searchAsyncOperation );
            }
            catch( OperationCanceledException ex ) {
                Logger.Verbose( "Handling cancellation of searching operation by taking no action. See the exception for details.", ex );
                return null;
            }
        }
        
        public void Dispose() {
            Dispose( disposing: true );
            GC.SuppressFinalize( this );
        }

        protected virtual void Dispose( bool disposing ) {
            // TrySet fails on every call after the first, which makes repeated Dispose calls
            // no-ops.
            if( disposalFlag.TrySet() == false ) {
                return;
            }

            // With disposing false, nothing is cancelled and only the flag is set.
            if( disposing ) {
                asyncOperationBuffer.CancelAll( andDetach: true );
            }
        }
    }
}
