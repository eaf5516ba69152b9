/*
 * Filtering criteria for buffered events: last received ID, channels, event types, message pattern
 * and origins, plus the check that applies them.
 */
using System.Collections.Generic;


namespace CaldaVex.Core.FrontEnd.Agent
{
	public interface IEventFilter
	{
		long LastReceivedEventId { get; set; }

		IEnumerable<string> ChannelIds { get; set; }

		IEnumerable<string> EventTypes { get; set; }

		string MessageRegExp { get; set; }

		IEnumerable<EventSource> Origins { get; set; }


		bool Check(BaseSubscriptionEvent baseSubscriptionEvent);
	}
}
