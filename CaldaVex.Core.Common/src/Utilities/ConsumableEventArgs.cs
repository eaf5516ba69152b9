using System;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Event arguments that a handler can mark as consumed, so that the raiser learns the event was handled.
    /// </summary>
    /// <typeparam name="T">The type of the event data.</typeparam>
    public class ConsumableEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConsumableEventArgs{T}"/> class.
        /// </summary>
        /// <param name="eventData">The event data.</param>
        public ConsumableEventArgs(T eventData)
        {
            EventData = eventData;
        }

        /// <summary>
        /// Gets the event data.
        /// </summary>
        public T EventData { get; }

        /// <summary>
        /// Gets or sets a value indicating whether a handler has consumed the event.
        /// </summary>
        public bool Consumed { get; set; }

        public override string ToString()
        {
            return "[Consumable Event Args: Event Data='" + EventData + "', Consumed='" + Consumed + "']";
        }
    }
}
