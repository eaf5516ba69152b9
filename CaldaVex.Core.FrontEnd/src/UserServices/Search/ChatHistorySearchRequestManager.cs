using System;
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Connectors.Search;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Search;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Search
{
    /// <summary>
    /// A manager for requests to search a chats history.
    /// </summary>
    internal sealed class ChatHistorySearchRequestManager : AbstractSearchRequestManager<SearchChatHistoryRequest, HistorySearchOptions>
    {
        /// <summary>
        /// The connector to search for chats on.
        /// </summary>
        private readonly IConnector connector;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChatHistorySearchRequestManager"/> class.
        /// </summary>
        /// <param name="searchAsyncOperationFactory">The factory to generate the specialised <see cref="AbstractSearchAsyncOperation{TSearchInput,TSearchResult}"/> instance.</param>
        /// <param name="asyncOperationBuffer">The buffer for executing the workload.</param>
        /// <param name="connector">The connector to search for conversations against.</param>
        public ChatHistorySearchRequestManager(
            ISearchAsyncOperationFactory<HistorySearchOptions> searchAsyncOperationFactory,
            ISimpleAsyncOperationBuffer asyncOperationBuffer,
            IConnector connector)
            : base(searchAsyncOperationFactory, asyncOperationBuffer)
        {
            AssertionHelper.NotNull(connector, nameof(connector));
            this.connector = connector;
        }

        /// <inheritdoc />
        protected override HistorySearchOptions GenerateSearchInput(SearchChatHistoryRequest request)
        {
            AssertionHelper.NotNull(request, nameof(request));

            // A null RelativeMessageId means a fresh search scoped to the requested chat;
            // otherwise the request continues paging from that message.
            if (request.RelativeMessageId == null)
            {
                var triggerChatIds = new List<string> { request.ChatId };
                var triggerGroupTypes = new List<string>();
                var criteria = new InitialCriteriaHistorySearchOptions(
                    request.Limit,
                    GetDateCriteriaFromDateOption(request.DateOption),
                    false,
                    request.MatchCase,
                    request.MatchExact,
                    request.SearchCriteria,
                    triggerGroupTypes,
                    triggerChatIds);

                return criteria;
            }
            else
            {
                // The message ID arrives as a serialised string and must be turned back into the
                // connector's own form before it can anchor paging.
                var pagingId = this.connector.DeserializeMessageId(request.RelativeMessageId);
                // Only Before moves backwards; any other direction value pages forwards.
                var pagingDirection = request.RelativeDirection == SearchDirection.Previous ? HistorySearchPagingDirection.Previous : HistorySearchPagingDirection.Next;

                var criteria = new PagingCriteriaHistorySearchOptions(
                    request.Limit,
                    GetDateCriteriaFromDateOption(request.DateOption),
                    false,
                    request.MatchCase,
                    request.MatchExact,
                    request.SearchCriteria,
                    new List<string>(),
                    pagingId,
                    pagingDirection,
                    request.ChatId);

                return criteria;
            }
        }

        /// <summary>
        /// Using the specified <see cref="AbstractDateOption"/>, generates the respective <see cref="HistorySearchDateCriteria"/>.
        /// </summary>
        /// <param name="dateOption">The date option to convert.</param>
        /// <returns>The corresponding <see cref="HistorySearchDateCriteria"/> option.</returns>
        /// <exception cref="ArgumentException">If the specified <see cref="AbstractDateOption"/> is unknown, then an <see cref="ArgumentException"/> is thrown.</exception>
        private static HistorySearchDateCriteria GetDateCriteriaFromDateOption(AbstractDateOption dateOption)
        {
            AssertionHelper.NotNull(dateOption, nameof(dateOption));

            // Dates arrive as Unix times and are converted to DateTime here; a date option type
            // not listed throws ArgumentException.
            switch (dateOption)
            {
                case AnyDateOption _:
                    return new HistorySearchAnyDateCriteria();
                case OnDateOption onDateOption:
                    return new HistorySearchOnDateCriteria(onDateOption.Date.GetDateTimeFromUnixTime());
                case RangeDateOption rangeDateOption:
                    return new HistorySearchRangeDateCriteria(rangeDateOption.FromDate.GetDateTimeFromUnixTime(), rangeDateOption.ToDate.GetDateTimeFromUnixTime());
                default:
                    throw new ArgumentException($"Cannot convert unknown history search date criteria '{dateOption}'.");
            }
        }
    }
}
