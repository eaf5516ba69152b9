using System;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Raises <see cref="EventReceived"/> for each received event and reports whether a handler consumed it.
    /// </summary>
    /// <typeparam name="T">The type of the event data.</typeparam>
    public sealed class EventReceivalProvider<T> : IEventReceivalProvider<T>
    {
        /// <inheritdoc/>
        public event EventHandler<ConsumableEventArgs<T>> EventReceived;

        /// <inheritdoc/>
        public bool NotifyEventReceived(T eventData)
        {
            var consumableEventArgs = new ConsumableEventArgs<T>(eventData);
            EventUtilities.SafeRaise(this, ref EventReceived, consumableEventArgs);
            return consumableEventArgs.Consumed;
        }

        public override string ToString()
        {
            return "[Event Receival Provider: Type='" + typeof(T).Name + "']";
        }
    }
}
