/*
 * Builds chat history search operations that share one connector, message ID manager, content
 * transformer factory and file download session ID. Each call returns a new
 * SearchChatHistoryAsyncOperation for the given options, search ID and chat ID, so per-search
 * state never crosses between operations. Only the shared dependencies live in the factory.
 */
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Connectors.Search;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;

namespace CaldaVex.Core.FrontEnd.UserServices.Search {

    internal sealed class SearchChatHistoryAsyncOperationFactory : ISearchAsyncOperationFactory<HistorySearchOptions> {

        private readonly IMessageIdManager messageIdManager;
        private readonly IInboundMessageTransformerFactory inboundMessageTransformerFactory;
        private readonly IConnector connector;
        private readonly string fileDownloadSessionId;


        public SearchChatHistoryAsyncOperationFactory(
            IConnector connector, IMessageIdManager messageIdManager, IInboundMessageTransformerFactory inboundMessageTransformerFactory, string fileDownloadSessionId ) {
            AssertionHelper.NotNull( connector, nameof( connector ) );
            AssertionHelper.NotNull( messageIdManager, nameof( messageIdManager ) );
            AssertionHelper.NotNull( inboundMessageTransformerFactory, nameof( inboundMessageTransformerFactory ) );
            AssertionHelper.NotNullOrEmpty( fileDownloadSessionId, nameof( fileDownloadSessionId ) );

            this.messageIdManager = messageIdManager;
            this.inboundMessageTransformerFactory = inboundMessageTransformerFactory;
            this.connector = connector;
            this.fileDownloadSessionId = fileDownloadSessionId;
        }


        public IAsyncOperation<IPersistentResponse> CreateSearchAsyncOperation( HistorySearchOptions historySearchOptions, string searchId, string chatId ) {
            AssertionHelper.NotNull( historySearchOptions, nameof( historySearchOptions ) );
            // Only null is rejected here. The operation's constructor also rejects empty search
            // and chat IDs, so an empty string fails when the operation is built.
            AssertionHelper.NotNull( searchId, nameof( searchId ) );
            AssertionHelper.NotNull( chatId, nameof( chatId ) );

            return new SearchChatHistoryAsyncOperation( messageIdManager, inboundMessageTransformerFactory, connector, historySearchOptions, searchId, chatId, fileDownloadSessionId );
        }
    }
}
