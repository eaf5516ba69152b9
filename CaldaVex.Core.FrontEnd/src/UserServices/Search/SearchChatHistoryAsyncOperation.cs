/*
 * Runs a chat history search for one chat on the collaboration connector and turns the outcome
 * into a single client response. Validation always accepts, so every run reaches the connector.
 * Any exception from the connector is folded into the same incremental result shape that carries
 * per-key and global errors. GeneratePersistentResponse then either maps the first error to an
 * error response or picks the result set keyed by the chat ID and converts its messages. Each
 * converted message gets a new negative internal ID, a serialized external ID and content
 * rewritten for the file download session.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Connectors.Search;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Faults;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Message = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation.Message;

namespace CaldaVex.Core.FrontEnd.UserServices.Search {

    internal sealed class SearchChatHistoryAsyncOperation : AbstractSearchAsyncOperation<HistorySearchOptions, IncrementalOperationResult<string, HistorySearchResultSet>> {

        private readonly IConnector connector;
        private readonly IMessageIdManager messageIdManager;
        private readonly IInboundMessageTransformerFactory inboundMessageTransformerFactory;

        /// <summary>
        /// Echoed in the success response and in error logs, while the chat ID selects which result
        /// set is used.
        /// </summary>
        private readonly string searchId;
        private readonly string chatId;
        /// <summary>
        /// Passed to the content transformer for every converted message.
        /// </summary>
        private readonly string fileDownloadSessionId;


        public SearchChatHistoryAsyncOperation( 
            IMessageIdManager messageIdManager, IInboundMessageTransformerFactory inboundMessageTransformerFactory, IConnector connector, 
            HistorySearchOptions historySearchOptions, string searchId, string chatId, string fileDownloadSessionId ) : base( historySearchOptions ) {
            AssertionHelper.NotNull( messageIdManager, nameof( messageIdManager ) );
            AssertionHelper.NotNull( inboundMessageTransformerFactory, nameof( inboundMessageTransformerFactory ) );
            AssertionHelper.NotNull( connector, nameof( connector ) );
            AssertionHelper.NotNullOrEmpty( searchId, nameof( searchId ) );
            AssertionHelper.NotNullOrEmpty( chatId, nameof( chatId ) );
            AssertionHelper.NotNullOrEmpty( fileDownloadSessionId, nameof( fileDownloadSessionId ) );

            this.messageIdManager = messageIdManager;
            this.inboundMessageTransformerFactory = inboundMessageTransformerFactory;
            this.connector = connector;
            this.searchId = searchId;
            this.chatId = chatId;
            this.fileDownloadSessionId = fileDownloadSessionId;
        }


        protected override IPersistentResponse ValidateSearchInput( HistorySearchOptions searchInput ) {
            AssertionHelper.NotNull( searchInput, nameof( searchInput ) );
            // Null means valid, so the base always goes on to the search.
            return null;
        }

        protected override async Task<IncrementalOperationResult<string, HistorySearchResultSet>> DoPerformSearchAsync( HistorySearchOptions searchInput ) {
            AssertionHelper.NotNull( searchInput, nameof( searchInput ) );
            Logger.Verbose( "Beginning performing chat history search with search limit '{0}' by searching on the underlying connector.", SearchInput.Limit );

            try {
                // The options object is the only search input; the other two arguments are passed
                // as null and default.
                return await connector.SearchHistoryAsync( searchInput, null, default );
            }
            catch( Exception ex ) {
                // Any failure, whatever its type, becomes a result with no values, no per-key
                // errors and the exception as the only global error. The error mapping below then
                // treats thrown and reported failures the same way.
                return new IncrementalOperationResult<string, HistorySearchResultSet>( 
                    new ConcurrentDictionary<string, HistorySearchResultSet>(), new ConcurrentDictionary<string, Exception>(), EnumerableUtilities.CreateEnumerable( ex ) );
            }
        }

        protected override IPersistentResponse GeneratePersistentResponse( IncrementalOperationResult<string, HistorySearchResultSet> result ) {
            AssertionHelper.NotNull( result, nameof( result ) );

            // Per-key errors come first and global errors after them, so a per-key error decides
            // the response when both kinds exist.
            var groupErrors = result.Errors.Select( e => e.Value );
            groupErrors = groupErrors.Concat(result.GlobalErrors);
            if (groupErrors.Any() == true) {

                var firstError = groupErrors.First();
                // Used only for logging: a single error is logged as it is, and several are
                // wrapped together. The response is chosen from the first error alone. For
                // example, a busy-service HistorySearchException followed by a global
                // TimeoutException logs an AggregateException of both and returns TimedOut.
                var errorException = groupErrors.Count() == 1 ? firstError : new AggregateException( "Experienced multiple failures when searching groups, see the inner exceptions for details.", groupErrors );

                // Type patterns also match subclasses. For instance, an ArgumentNullException
                // takes the ArgumentException branch and an ObjectDisposedException takes the
                // InvalidOperationException branch.
                switch( firstError ) {
                    case ArgumentException ae:
                        Logger.Error( "Failed to perform the chat history search with ID '{0}' in group with ID '{1} and with search options '{2}' as the search options are invalid. See the exception for details." +
                                      "An error response will be sent.", errorException, searchId, chatId, SearchInput );
                        return new ErrorResponse {
                            Error = ErrorType.SearchHistoryFailed.ToString(),
                            Description = ErrorCode.InvalidSearchHistoryParameters.ToString(),
                            Destination = SearchInput.ToString()
                        };
                    case HistorySearchException hse:
                        Logger.Error( "Failed to perform the chat history search with ID '{0}' in group with ID '{1} and with search options '{2}' as the search operation failed. See the exception for details." +
                                      "An error response will be sent.", errorException, searchId, chatId, SearchInput );
                        var errorCode = ErrorCode.Unspecified;
                        // Only these two failure reasons get their own code; every other reason
                        // reports Unspecified.
                        if( hse.FailureReason == SearchFailureReason.ServiceBusy ) {
                            errorCode = ErrorCode.TimedOut;
                        } else if( hse.FailureReason == SearchFailureReason.InvalidSearchParameters ) {
                            errorCode = ErrorCode.InvalidSearchHistoryParameters;
                        }
                        return new ErrorResponse {
                            Error = ErrorType.SearchHistoryFailed.ToString(),
                            Description = errorCode.ToString(),
                            Destination = SearchInput.ToString()
                        };
                    case InvalidOperationException ie:
                        Logger.Error( "Failed to perform the chat history search with ID '{0}' in group with ID '{1} and with search options '{2}' as the underlying connector is not in a state that can perform a search. See the exception for details." +
                                      "An error response will be sent.", errorException, searchId, chatId, SearchInput );
                        return new ErrorResponse {
                            Error = ErrorType.SearchHistoryFailed.ToString(),
                            Description = ErrorCode.Unspecified.ToString(),
                            Destination = SearchInput.ToString()
                        };
                    case NotSupportedException ne:
                        Logger.Error( "Failed to perform the chat history search with ID '{0}' in group with ID '{1} and with search options '{2}' as the underlying connector does not support user search. See the exception for details.",
                                      errorException, searchId, chatId, SearchInput );
                        return new ErrorResponse {
                            Error = ErrorType.SearchHistoryFailed.ToString(),
                            Description = ErrorCode.NotSupported.ToString(),
                            Destination = SearchInput.ToString()
                        };
                    // Any exception type not matched above reports Unspecified.
                    default:
                        Logger.Error( "Failed to perform the chat history search with ID '{0}' in group with ID '{1} and with search options '{2}' due to an unexpected reason. See the exception for details.",
                                      errorException, searchId, chatId, SearchInput );
                        return new ErrorResponse {
                            Error = ErrorType.SearchHistoryFailed.ToString(),
                            Description = ErrorCode.Unspecified.ToString(),
                            Destination = SearchInput.ToString()
                        };
                }
            }

            // When no entry's key equals the chat ID, FirstOrDefault yields a default pair whose
            // Value is null. The next step replaces it with an empty result set, so a missing chat
            // gives a successful response with no messages.
            var historySearchResultSet = result.Values.FirstOrDefault( hsrs => hsrs.Key.Equals( chatId, StringComparison.Ordinal ) ).Value;
            IPersistentResponse response = null;
            try {
                response = GenerateHistorySearchResponse( historySearchResultSet ?? new HistorySearchResultSet( chatId, Enumerable.Empty<IMessage>() ) );
            }
            catch( SerializationException ex ) {
                Logger.Error("Failed to perform the chat history search with ID '{0}' in group with ID '{1} and with search options '{2}' due to an invalid result set. See the exception for details.", ex, searchId, chatId, SearchInput);
                return new ErrorResponse {
                            Error = ErrorType.SearchHistoryFailed.ToString(),
                            Description = ErrorCode.Unspecified.ToString(),
                            Destination = SearchInput.ToString()
                };

            }
            return response;
        }

        private IPersistentResponse GenerateHistorySearchResponse( HistorySearchResultSet historySearchResultSet ) {
            AssertionHelper.NotNull( historySearchResultSet, nameof( historySearchResultSet ) );
            var messages = new List<Message>();
            // Messages keep the order of the result set, and each one is converted on its own.
            messages.AddRange( historySearchResultSet.Messages.Select( ConvertMessage ) );
            return new HistorySearchResponse( searchId, messages );
        }

        private Message ConvertMessage( IMessage message ) {
            AssertionHelper.NotNull( message, nameof( message ) );
            
            // The connector's serialized form of the source message ID is kept as the external ID
            // alongside the new internal one.
            var externalMessageId = connector.SerializeMessageId( message.Id );
            // Each call draws a fresh ID and negates it, so a generated 42 becomes -42; the same
            // source message converted twice gets two different internal IDs.
            var internalMessageId = messageIdManager.GenerateMessageId() * -1;
            var content = message.Content;

            // Inbound message transformer manipulates the file URL's of file related message content types. This allows the user to import the attachment.
            var userContent = inboundMessageTransformerFactory.CreateMessageContentTransformer( fileDownloadSessionId, chatId ).Transform( content );

            // Takes the first sender alias metadata entry if there are several, and is null when
            // the message has none.
            var senderAlias = message.MessageMetadata.OfType<SenderAliasMessageMetadata>().FirstOrDefault()?.SenderAlias;
            // The timestamp is sent as Unix milliseconds.
            return new Message( internalMessageId, message.Timestamp.ToUnixTimeMilliseconds(), message.SenderId, userContent, externalMessageId, senderAlias );
        }
    }
}
