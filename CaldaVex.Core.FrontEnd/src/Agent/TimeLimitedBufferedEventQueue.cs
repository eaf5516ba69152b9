/*
 * Drops buffered events older than a fixed time limit, read against an injectable clock. Pruning
 * happens only when an event is added, so stale events stay until the next add.
 */
using System;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;


namespace CaldaVex.Core.FrontEnd.Agent
{
	internal sealed class TimeLimitedBufferedEventQueue : BufferedEventQueue
	{
		private readonly TimeSpan timeLimit;
		private readonly IDateTimeProvider dateTimeProvider;


		public TimeLimitedBufferedEventQueue(TimeSpan timeLimit, IDateTimeProvider dateTimeProvider)
		{
			AssertionHelper.NotNull(dateTimeProvider, "dateTimeProvider");

			this.timeLimit = timeLimit;
			this.dateTimeProvider = dateTimeProvider;
		}

		public TimeLimitedBufferedEventQueue(TimeSpan timeLimit)
			: this(timeLimit, new DateTimeProvider())
		{
		}


		public override void SafeAdd(BaseSubscriptionEvent @event)
		{
			AssertionHelper.NotNull(@event, "event");

			try
			{
				// A disposed lock throws here, and the add is abandoned quietly, as in the base
				// class.
				RemoveWhere(IsExpiredEvent);
			}
			catch (ObjectDisposedException)
			{
				return;
			}

			if (!IsExpiredEvent(@event))
			{
				base.SafeAdd(@event);
			}
		}


		private bool IsExpiredEvent(BaseSubscriptionEvent @event)
		{
			// With a limit of five minutes and a clock reading 12:00, the cutoff is 11:55, and an
			// event stamped exactly 11:55 already counts as expired.
			DateTime expirationTimeUtc = dateTimeProvider.DateTime - timeLimit;
			return @event.Time <= TimeUtilities.GetUnixTimeFromDateTime(expirationTimeUtc);
		}
	}
}
