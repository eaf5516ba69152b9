/*
 * Converts between this program's history search types and the wrapped persistent chat types. Each
 * GetQueryOptions overload turns one kind of search options into a WrappedChatHistoryQueryOptions,
 * and the overloads with date criteria share GetStartAndEndDate for the date range.
 * GetSearchResults turns the server's per-room results into HistorySearchResultSet objects. It
 * builds one formatter per room and converts each message with GetMessage. The outer list is built
 * at once by ToList, but each room's message sequence is a deferred Select over the wrapped
 * messages.
 */
using CaldaVex.Core.Collaboration.Connectors.Search;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	internal class HistorySearchTypeConverter : IHistorySearchTypeConverter
	{
		/// <summary>
		/// Lower bound for searches with no date criteria; the upper bound is one year past the
		/// current UTC time.
		/// </summary>
		private static readonly DateTime DefaultStartDate = new DateTime(2004, 12, 13);

		private readonly IRtfPreferringInboundMessageFormatterFactory messageFormatterFactory;

		private readonly IServerTimeOffsetHelper serverTimeOffsetHelper;

		private readonly IOrderingIdProvider messageOrderingIdProvider;

		private readonly ITimestampProvider timestampProvider;

		public HistorySearchTypeConverter(IRtfPreferringInboundMessageFormatterFactory messageFormatterFactory, IServerTimeOffsetHelper serverTimeOffsetHelper, IOrderingIdProvider messageOrderingIdProvider, ITimestampProvider timestampProvider)
		{
			AssertionHelper.NotNull(messageFormatterFactory, "messageFormatterFactory");
			AssertionHelper.NotNull(serverTimeOffsetHelper, "serverTimeOffsetHelper");
			AssertionHelper.NotNull(messageOrderingIdProvider, "messageOrderingIdProvider");
			AssertionHelper.NotNull(timestampProvider, "timestampProvider");
			this.messageFormatterFactory = messageFormatterFactory;
			this.serverTimeOffsetHelper = serverTimeOffsetHelper;
			this.messageOrderingIdProvider = messageOrderingIdProvider;
			this.timestampProvider = timestampProvider;
		}

		public IEnumerable<HistorySearchResultSet> GetSearchResults(IEnumerable<WrappedChatHistoryResult> results)
		{
			AssertionHelper.NotNull(results, "results");
			// With no direction given, results are treated as Previous paging, so each room's
			// messages are reversed.
			return GetSearchResults(results, HistorySearchPagingDirection.Previous);
		}

		public IEnumerable<HistorySearchResultSet> GetSearchResults(IEnumerable<WrappedChatHistoryResult> results, HistorySearchPagingDirection pagingDirection)
		{
			AssertionHelper.NotNull(results, "results");
			return results.Select(delegate (WrappedChatHistoryResult result)
			{
				string chatId = ChatIdHelper.NormalizeAndValidate(result.ChatRoomUri.AbsoluteUri, ChatType.Group);
				// One formatter is created per room and shared by every message in that room's
				// result.
				IRtfPreferringInboundMessageFormatter messageFormatter = messageFormatterFactory.CreateRtfPreferringInboundMessageFormatter(chatId);
				IEnumerable<IMessage> messages = result.Messages.Select((WrappedChatMessage wrappedMessage) => GetMessage(wrappedMessage, messageFormatter));
				// For Earlier paging the server returns newest first, so the list is reversed to
				// oldest first; for Later it is kept in server order.
				return (pagingDirection == HistorySearchPagingDirection.Previous) ? new HistorySearchResultSet(chatId, messages.Reverse()) : new HistorySearchResultSet(chatId, messages);
			}).ToList();
		}

		public WrappedChatHistoryQueryOptions GetQueryOptions(ContextualHistorySearchOptions options)
		{
			// Only PersistentGroupMessageId is accepted; any other ID type, including null, takes
			// the pattern match's false branch and throws ArgumentException.
			if (!(options.MessageId is PersistentGroupMessageId persistentGroupMessageId))
			{
				throw new ArgumentException("The given message ID is not of a recognized type.");
			}
			// The context window starts 10 IDs before the given message and is clamped at zero.
			// For example, ID 25 starts at 15, and ID 4 starts at 0 rather than -6. The search
			// runs forward from that start, while the sort order is reversed.
			return new WrappedChatHistoryQueryOptions
			{
				SearchOrderReversed = false,
				StartingMessageId = Math.Max(0L, persistentGroupMessageId.MessageId - 10),
				ResultLimit = options.Limit,
				SortOrderReversed = true
			};
		}

		public WrappedChatHistoryQueryOptions GetQueryOptions(InitialCriteriaHistorySearchOptions options)
		{
			AssertionHelper.NotNull(options, "options");
			// A null SenderIds gives an empty author list, not a null one.
			List<Uri> authors = ((options.SenderIds?.Select((string author) => ChatIdHelper.CreateNormalizedUri(author, ChatType.Private)))?? Enumerable.Empty<Uri>()).ToList();
			// GetStartAndEndDate asserts the criteria is not null, so a search with no date
			// criteria must still pass a criteria object.
			var (startDate, endDate) = GetStartAndEndDate(options.DateCriteria);
			// An initial search has no starting message ID and always searches and sorts in
			// reverse, so it begins from the newest messages.
			return new WrappedChatHistoryQueryOptions
			{
				Authors = authors,
				DateBeginning = startDate,
				DateEnding = endDate,
				MatchCaseSensitive = options.MatchCase,
				MatchExactPhrase = options.MatchExact,
				ResultLimit = options.Limit,
				SearchOrderReversed = true,
				SortOrderReversed = true,
				SearchString = options.SearchTerm
			};
		}

		public WrappedChatHistoryQueryOptions GetQueryOptions(PagingCriteriaHistorySearchOptions options)
		{
			if (!(options.MessageId is PersistentGroupMessageId persistentGroupMessageId))
			{
				throw new ArgumentException("The given message ID is not of a recognized type.");
			}
			// Authors are converted the same way as for an initial search, and a null SenderIds
			// again gives an empty list.
			List<Uri> authors = ((options.SenderIds?.Select((string author) => ChatIdHelper.CreateNormalizedUri(author, ChatType.Private)))?? Enumerable.Empty<Uri>()).ToList();
			var (startDate, endDate) = GetStartAndEndDate(options.DateCriteria);
			// Both flags are true only for Previous; any other direction leaves them false. The
			// search resumes from the given message ID.
			return new WrappedChatHistoryQueryOptions
			{
				Authors = authors,
				DateBeginning = startDate,
				DateEnding = endDate,
				MatchCaseSensitive = options.MatchCase,
				MatchExactPhrase = options.MatchExact,
				ResultLimit = options.Limit,
				SearchOrderReversed = options.Direction == HistorySearchPagingDirection.Previous,
				SearchString = options.SearchTerm,
				StartingMessageId = persistentGroupMessageId.MessageId,
				SortOrderReversed = options.Direction == HistorySearchPagingDirection.Previous
			};
		}

		/// <summary>
		/// Contiguous paging sets no author, date or text filters, only the start ID, limit and
		/// direction.
		/// </summary>
		public WrappedChatHistoryQueryOptions GetQueryOptions(PagingContiguousHistorySearchOptions options)
		{
			if (!(options.MessageId is PersistentGroupMessageId persistentGroupMessageId))
			{
				throw new ArgumentException("The given message ID is not of a recognized type.");
			}
			// The contiguous query starts exactly at the given ID, with no offset as in the
			// contextual case.
			long messageId = persistentGroupMessageId.MessageId;
			bool searchOrderReversed = options.Direction == HistorySearchPagingDirection.Previous;
			bool sortOrderReversed = options.Direction == HistorySearchPagingDirection.Previous;
			return new WrappedChatHistoryQueryOptions
			{
				SearchOrderReversed = searchOrderReversed,
				StartingMessageId = messageId,
				ResultLimit = options.Limit,
				SortOrderReversed = sortOrderReversed
			};
		}

		/// <summary>
		/// Unrecognized criteria types keep the default range. Dates are converted to UTC, and an
		/// on-date search covers exactly 24 hours from that UTC start.
		/// </summary>
		private (DateTime startDate, DateTime endDate) GetStartAndEndDate(HistorySearchDateCriteria dateCriteria)
		{
			AssertionHelper.NotNull(dateCriteria, "dateCriteria");
			DateTime startDate = DefaultStartDate;
			// The default end is computed on each call. If the provider returns UTC time T, the
			// default range runs from DefaultStartDate to T plus one year.
			DateTime endDate = timestampProvider.GetUtcTimestamp().AddYears(1);
			if (dateCriteria is HistorySearchOnDateCriteria historySearchOnDateCriteria)
			{
				// ToUniversalTime converts Local and Unspecified values as local time and leaves
				// Utc values unchanged. For example, local midnight at UTC+2 gives a start of
				// 22:00 UTC on the previous day and an end of 22:00 UTC on the chosen day.
				startDate = historySearchOnDateCriteria.Date.ToUniversalTime();
				endDate = startDate.AddDays(1.0);
			}
			else if (dateCriteria is HistorySearchRangeDateCriteria historySearchRangeDateCriteria)
			{
				startDate = historySearchRangeDateCriteria.StartDate.ToUniversalTime();
				// Each bound is converted on its own, and nothing checks that the start comes
				// before the end.
				endDate = historySearchRangeDateCriteria.EndDate.ToUniversalTime();
			}
			return (startDate, endDate);
		}

		private IMessage GetMessage(WrappedChatMessage chatMessage, IRtfPreferringInboundMessageFormatter messageFormatter)
		{
			AssertionHelper.NotNull(chatMessage, "chatMessage");
			// The displayed timestamp is shifted to local time, while the ID keeps the raw server
			// timestamp, so ordering stays tied to the server's clock.
			DateTimeOffset timestamp = serverTimeOffsetHelper.ConvertGroupChatServerToLocalTime(chatMessage.Timestamp);
			// The formatter supplies both the message content and its metadata from the wrapped
			// message.
			MessageData messageData = messageFormatter.Format(chatMessage);
			// Each message takes a new ordering ID, so converting the same result twice gives
			// different IDs.
			return new Message(new PersistentGroupMessageId(chatMessage.MessageId, messageOrderingIdProvider.GetNextOrderingId(), new DateTimeOffset(chatMessage.Timestamp)), ChatIdHelper.NormalizeAndValidate(chatMessage.SenderId.AbsoluteUri, ChatType.Private), messageData.MessageContent, timestamp, messageData.Metadata);
		}
	}
}
