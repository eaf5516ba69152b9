/*
 * Base for a search that runs as an asynchronous operation and finishes with a persistent response
 * for the client. DoProcess is a fixed three-step template for subclasses: validate the input, run
 * the search, then turn its result into a response. Each path through it completes the operation
 * with exactly one response.
 */
using System.Threading.Tasks;

using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;


namespace CaldaVex.Core.FrontEnd.UserServices.Search {

    internal abstract class AbstractSearchAsyncOperation<TSearchInput, TSearchQueryResult> : AbstractAsyncOperation<IPersistentResponse>
        where TSearchInput : class {

        protected TSearchInput SearchInput { get; }


        protected AbstractSearchAsyncOperation( TSearchInput searchInput ) {
            AssertionHelper.NotNull( searchInput, nameof( searchInput ) );

            SearchInput = searchInput;
        }


        /// <summary>
        /// Returns null when the input is acceptable. Any non-null response becomes the operation's
        /// result, and the search is not run.
        /// </summary>
        protected abstract IPersistentResponse ValidateSearchInput( TSearchInput searchInput );

        protected abstract Task<TSearchQueryResult> DoPerformSearchAsync( TSearchInput searchInput );

        protected abstract IPersistentResponse GeneratePersistentResponse( TSearchQueryResult searchQueryResult );
        
        protected override async void DoProcess() {
            Logger.Verbose( "Starting search using search input '{0}' by validating input.", SearchInput );
            var invalidSearchInputResponse = ValidateSearchInput( SearchInput );
            if( invalidSearchInputResponse != null ) {
                Logger.Error( "Search input '{0}' was deemed to be invalid. An error response will be sent to the client.", SearchInput );
                CompleteWithResult( invalidSearchInputResponse );
                return;
            }

            // Reached only when validation returned null; the awaited result is passed unchanged
            // to GeneratePersistentResponse.
            var searchQueryResult = await DoPerformSearchAsync( SearchInput );

            Logger.Verbose( "Completing search by sending a persistent response generated from search query result." );
            var response = GeneratePersistentResponse( searchQueryResult );
            CompleteWithResult( response );
        }
    }
}
