/*
 * Decides whether a buffered event goes back to a poller. The event must be newer than the last ID
 * the client received, and it must then pass the criteria for its kind through the Match
 * overloads. A null or empty criterion collection matches everything, so a default filter returns
 * every event after LastReceivedEventId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;


namespace CaldaVex.Core.FrontEnd.Agent
{
	public sealed class EventFilter : IEventFilter, IEventPredicate
	{
		public long LastReceivedEventId { get; set; }

		public IEnumerable<string> ChannelIds { get; set; }

		public IEnumerable<string> EventTypes { get; set; }

		public string MessageRegExp { get; set; }

		public IEnumerable<EventSource> Origins { get; set; }


		public bool Check(BaseSubscriptionEvent baseSubscriptionEvent)
		{
			// With LastReceivedEventId 7, events 1 to 7 are rejected before any other criterion;
			// only then is the event's own Check consulted with this filter.
			return (baseSubscriptionEvent.EventId > LastReceivedEventId) && baseSubscriptionEvent.Check(this);
		}

		public bool Match(ChannelStateEvent channelStateEvent)
		{
			bool containsEventType = MatchEventType("channel-state");
			bool containsChannel = MatchChannel(channelStateEvent.ChannelId);

			return containsEventType && containsChannel;
		}

		public bool Match(MessageEvent messageEvent)
		{
			bool containsEventType = MatchEventType("message");
			bool containsChannel = MatchChannel(messageEvent.ChannelId);
			bool matchesMessage = MatchMessage(messageEvent.Content);
			bool matchesOriginType = MatchOriginType(messageEvent.Origin);

			return containsEventType && containsChannel && matchesMessage && matchesOriginType;
		}

		public bool Match(MetaDataEvent metaDataEvent)
		{
			// Metadata events are matched on type only; channel, message and origin criteria do
			// not apply.
			return MatchEventType("meta-data");
		}


		private bool MatchEventType(string eventType)
		{
			return (EventTypes == null) || !EventTypes.Any() || EventTypes.Contains(eventType);
		}

		private bool MatchOriginType(EventSource eventOrigin)
		{
			return (Origins == null) || !Origins.Any() || Origins.Contains(eventOrigin);
		}

		private bool MatchChannel(string channelId)
		{
			// Channel IDs compare ignoring case, while event types and the message pattern are
			// case-sensitive.
			return (ChannelIds == null) || !ChannelIds.Any() || ChannelIds.Contains(channelId, StringComparer.OrdinalIgnoreCase);
		}

		private bool MatchMessage(string messageContent)
		{
			return string.IsNullOrEmpty(MessageRegExp) || Regex.IsMatch(messageContent, MessageRegExp);
		}
	}
}
