using System;

namespace CaldaVex.Core.Host.Data.Database.EventSourcing
{
	/// <summary>
	/// Represents a stored event.
	/// </summary>
	public sealed class EventEntity
	{
		/// <summary>
		/// Gets or sets the identifier of the event across all aggregates.
		/// </summary>
		public long GlobalEventId { get; set; }

		/// <summary>
		/// Gets or sets the identifier of the aggregate the event belongs to.
		/// </summary>
		public string AggregateId { get; set; }

		/// <summary>
		/// Gets or sets the identifier of the event within its aggregate.
		/// </summary>
		public long EventId { get; set; }

		/// <summary>
		/// Gets or sets the time of the event.
		/// </summary>
		public DateTimeOffset Timestamp { get; set; }

		/// <summary>
		/// Gets or sets the payload of the event.
		/// </summary>
		public string EventPayload { get; set; }

		/// <summary>
		/// Gets or sets the identifier of the request that raised the event.
		/// </summary>
		public string RequestId { get; set; }

		/// <summary>
		/// Gets or sets the context of the event.
		/// </summary>
		public string Context { get; set; }

		/// <summary>
		/// Gets or sets the version of the event.
		/// </summary>
		public string Version { get; set; }

		/// <summary>
		/// Gets or sets the user agent that raised the event.
		/// </summary>
		public string UserAgent { get; set; }
	}
}
