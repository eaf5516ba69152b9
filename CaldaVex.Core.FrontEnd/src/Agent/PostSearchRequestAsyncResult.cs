/*
 * Runs one chat history search as an asynchronous operation. Process checks that the agent is
 * active and that every requested channel is both provisioned and active. It then converts the API
 * search criteria into the connection's search options, subscribes to the router's history-search
 * and error events, and sends the request tagged with a fresh search ID. The operation completes
 * when a history-search event with that ID arrives, mapped back to API result sets, or when an
 * error event arrives. OnComplete removes both handlers, so the router stops calling into a
 * finished request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Model;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Search;
using IConnector = CaldaVex.Core.FrontEnd.Compatibility.Connectors.IConnector;


namespace CaldaVex.Core.FrontEnd.Agent
{
	internal sealed class PostSearchRequestAsyncResult : AbstractAgentAsyncResult<PostSearchResultSet[]>
	{
		/// <summary>
		/// Dates in the criteria are parsed with this fixed culture, so a numeric date is read
		/// month first whatever the host's locale.
		/// </summary>
		private static readonly CultureInfo DateCultureInfo = CultureInfo.CreateSpecificCulture("en-US");
		private readonly IConnector connector;
		private readonly IChatEventRouter chatEventRouter;
		private readonly IChannelService channelService;
		private readonly MessageSearchCriteria searchCriteria;

		/// <summary>
		/// Set in Process just before the request is sent; history-search events carrying any other
		/// ID are ignored.
		/// </summary>
		private string searchId;


		public PostSearchRequestAsyncResult(
			IConnector connector,
			IChatEventRouter chatEventRouter,
			IChannelService channelService,
			IAgentStateProvider agentStateProvider,
			IChannelProvider channelProvider,
			TimeSpan timeout,
			MessageSearchCriteria searchCriteria,
			AsyncCallback callback,
			object state)
			: base(agentStateProvider, channelProvider, timeout, callback, state)
		{
			this.connector = connector;
			this.chatEventRouter = chatEventRouter;
			this.searchCriteria = searchCriteria;
			this.channelService = channelService;
		}


		protected override void OnComplete()
		{
			// Guards against a null router; removing handlers that were never added, as when
			// validation returns early, has no effect.
			if (chatEventRouter != null)
			{
				chatEventRouter.HistorySearchEventReceived -= OnHistorySearchEventReceived;
				chatEventRouter.ErrorEventReceived -= OnErrorEventReceived;
			}
		}

		protected override void Process()
		{
			// Validate the arguments.
			if (CheckAgentIsActive("send search request") == false)
			{
				return;
			}

			if (searchCriteria.ChannelIds.Any(channelId => CheckAgentHasChannel(channelId, "send search request") == false))
			{
				return;
			}

			if (searchCriteria.ChannelIds.Any(channelId => CheckAgentHasActiveChannel(channelId, "send search request") == false))
			{
				return;
			}

			// A limit of zero or below becomes 50, and sender names are always sent as an empty
			// list.
			var transformedCriteria = new InitialCriteriaHistorySearchOptions
			{
				ChatIdsByType = GetChatIdsByType(),
				DateCriteria = GetSearchDateCriteria(),
				Limit = searchCriteria.Limit > 0 ? searchCriteria.Limit : 50,
				MatchAll = searchCriteria.MatchAll,
				SearchString = searchCriteria.SearchTerm,
				MatchCase = searchCriteria.MatchCase,
				MatchExact = searchCriteria.MatchExact,
				SenderNames = new List<string>(),
			};

			// Get our identifier for referencing responses to this request.
			searchId = Guid.NewGuid().ToString();

			// Register for receiving the events we're interested in.
			chatEventRouter.ErrorEventReceived += OnErrorEventReceived;
			// Both handlers are attached before SearchHistory is called, so a reply that arrives
			// at once cannot be missed.
			chatEventRouter.HistorySearchEventReceived += OnHistorySearchEventReceived;

			// Send the request to the system.
			Logger.Verbose("Sending request to search chat history with search ID '{0}'...", searchId);

			connector.SearchHistory(transformedCriteria, searchId);
		}

		private Message GetApiMessage(ChatMessage chatMessage)
		{
			return new Message
			{
				Id = chatMessage.MessageId,
				SenderId = channelService.TranslateChatConnectionChannelUri(chatMessage.FromUserId).AbsoluteUri,
				SenderAlias = chatMessage.FromUserAlias,
				Timestamp = chatMessage.Timestamp,
				IsAlert = chatMessage.MessageType == MessageType.Alert,
				Text = chatMessage.Message,
				MessageParts = chatMessage.MessageParts,
			};
		}

		private Dictionary<CaldaVex.Core.FrontEnd.Compatibility.Model.ChatType, List<string>> GetChatIdsByType()
		{
			var chatRoomIds = new List<string>();
			var userIds = new List<string>();

			// Each API channel is translated to its connection form and then sorted by the
			// connection prefixes, group chat first. A channel is added only if the agent supports
			// that modality, and one that matches neither bucket is dropped from the search.
			foreach (string chatConnectionChannelUri in searchCriteria.ChannelIds.Select(channelService.TranslateApiChannelUri))
			{
				if (AgentStateProvider.SupportedModalities.HasFlag(SupportedModalities.GroupChat) &&
					chatConnectionChannelUri.StartsWith(channelService.ChatConnectionChatRoomPrefix, StringComparison.Ordinal))
				{
					chatRoomIds.Add(chatConnectionChannelUri);
				}
				else if (AgentStateProvider.SupportedModalities.HasFlag(SupportedModalities.InstantMessaging) &&
						 chatConnectionChannelUri.StartsWith(channelService.ChatConnectionUserPrefix, StringComparison.Ordinal))
				{
					userIds.Add(chatConnectionChannelUri);
				}
			}

			// Both chat types are always present, possibly with empty lists.
			return new Dictionary<CaldaVex.Core.FrontEnd.Compatibility.Model.ChatType, List<string>>
			{
				{CaldaVex.Core.FrontEnd.Compatibility.Model.ChatType.Group, chatRoomIds},
				{CaldaVex.Core.FrontEnd.Compatibility.Model.ChatType.Private, userIds}
			};
		}

		/// <summary>
		/// The first criterion that applies wins: a parsable OnDate gives a single-day search, then
		/// a positive DaysBack, then a parsable FromDate, and otherwise any date. Strings without a
		/// zone are read as UTC, and null or unparsable strings simply fall through.
		/// </summary>
		private HistorySearchDateCriteria GetSearchDateCriteria()
		{
			DateTime date;
			if (DateTime.TryParse(searchCriteria.OnDate, DateCultureInfo, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out date))
			{
				return new HistorySearchOnDateCriteria
				{
					Date = TimeUtilities.GetUnixTimeFromDateTime(date)
				};
			}
			if (searchCriteria.DaysBack > 0)
			{
				// With DaysBack 3, the range runs from local midnight three days before today up
				// to the current time.
				return new HistorySearchRangeDateCriteria
				{
					EndDate = TimeUtilities.GetUnixTimeFromDateTime(DateTime.Now),
					StartDate = TimeUtilities.GetUnixTimeFromDateTime(DateTime.Today.Subtract(TimeSpan.FromDays(searchCriteria.DaysBack))),
				};
			}
			if (DateTime.TryParse(searchCriteria.FromDate, DateCultureInfo, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out date))
			{
				DateTime toDate;
				if (!DateTime.TryParse(searchCriteria.ToDate, DateCultureInfo, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out toDate))
				{
					// A missing or unparsable ToDate leaves the range open up to the latest
					// representable time.
					toDate = DateTime.MaxValue;
				}

				return new HistorySearchRangeDateCriteria
				{
					EndDate = TimeUtilities.GetUnixTimeFromDateTime(toDate),
					StartDate = TimeUtilities.GetUnixTimeFromDateTime(date)
				};
			}

			return new HistorySearchAnyDateCriteria();
		}

		private void OnErrorEventReceived(object sender, ChatEventEventArgs<ErrorEvent> chatEventEventArgs)
		{
			ErrorEvent errorEvent = chatEventEventArgs.ChatEvent;

			// Unlike the history handler, no search ID is compared here, so any error event
			// received while subscribed ends this request. The invalid-parameters code maps to
			// InvalidChannelException, and anything else to ChannelRequestFailedException.
			if (string.Equals(errorEvent.Description, ErrorCode.InvalidSearchHistoryParameters.ToString(), StringComparison.Ordinal))
			{
				string errorMessage = "Invalid search history parameters.";

				Logger.Verbose("Failed to search chat history; {0}", errorMessage);

				Complete(false, new InvalidChannelException(errorMessage));
			}
			else
			{
				string errorMessage = "Failed to search chat history; " + errorEvent.Description + ".";

				Logger.Verbose(errorMessage);

				Complete(false, new ChannelRequestFailedException(errorMessage));
			}
		}

		private void OnHistorySearchEventReceived(object sender, ChatEventEventArgs<HistorySearchEvent> chatEventEventArgs)
		{
			HistorySearchEvent chatEvent = chatEventEventArgs.ChatEvent;

			// Ignore events that aren't for our request.
			if (!chatEvent.SearchId.Equals(searchId, StringComparison.Ordinal))
			{
				return;
			}

			// Each result set's chat ID and each message's sender are mapped back to API URIs.
			PostSearchResultSet[] postSearchResultSets = chatEvent.Results.Select(r => new PostSearchResultSet
			{
				ChannelId = channelService.TranslateChatConnectionChannelUri(r.ChatId).AbsoluteUri,
				Count = r.Count,
				MaxMessageId = r.MaxMessageId,
				Messages = r.Messages.Select(GetApiMessage).ToArray(),
				MinMessageId = r.MinMessageId
			}).ToArray();

			Complete(false, postSearchResultSets);
		}
	}
}
