using System;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Raises events safely: nothing happens when an event has no handlers, the handler list is read
    /// once at raise time, and a handler that throws does not keep the other handlers from running
    /// (its exception is logged; critical exceptions propagate).
    /// </summary>
    public static class EventUtilities
    {
        #region public methods

        /// <summary>
        /// Raises an event, reading its handler list from the event field at raise time.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="eventHandler">The event field.</param>
        /// <param name="eventArgs">The event arguments.</param>
        public static void SafeRaise(this object sender, ref EventHandler eventHandler, EventArgs eventArgs)
        {
            SafeRaise(sender, System.Threading.Volatile.Read(ref eventHandler), eventArgs);
        }

        /// <summary>
        /// Raises an event, reading its handler list from the event field at raise time.
        /// </summary>
        /// <typeparam name="T">The type of the event arguments.</typeparam>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="eventHandler">The event field.</param>
        /// <param name="eventArgs">The event arguments.</param>
        public static void SafeRaise<T>(this object sender, ref EventHandler<T> eventHandler, T eventArgs)
        {
            SafeRaise(sender, System.Threading.Volatile.Read(ref eventHandler), eventArgs);
        }

        /// <summary>
        /// Raises an event, reading its handler list from the event field at raise time; the event
        /// arguments are built only when the event has handlers.
        /// </summary>
        /// <typeparam name="T">The type of the event arguments.</typeparam>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="eventHandler">The event field.</param>
        /// <param name="eventArgsFactory">Builds the event arguments.</param>
        public static void SafeRaise<T>(this object sender, ref EventHandler<T> eventHandler, Func<T> eventArgsFactory)
        {
            SafeRaise(sender, System.Threading.Volatile.Read(ref eventHandler), eventArgsFactory);
        }

        /// <summary>
        /// Raises an event through the given handler list.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="eventHandler">The handler list; may be null.</param>
        /// <param name="eventArgs">The event arguments.</param>
        public static void SafeRaise(object sender, EventHandler eventHandler, EventArgs eventArgs)
        {
            if (eventHandler == null)
            {
                return;
            }

            foreach (Delegate handler in eventHandler.GetInvocationList())
            {
                InvokeHandler(() => ((EventHandler)handler)(sender, eventArgs), handler, eventArgs);
            }
        }

        /// <summary>
        /// Raises an event through the given handler list.
        /// </summary>
        /// <typeparam name="T">The type of the event arguments.</typeparam>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="eventHandler">The handler list; may be null.</param>
        /// <param name="eventArgs">The event arguments.</param>
        public static void SafeRaise<T>(object sender, EventHandler<T> eventHandler, T eventArgs)
        {
            if (eventHandler == null)
            {
                return;
            }

            foreach (Delegate handler in eventHandler.GetInvocationList())
            {
                InvokeHandler(() => ((EventHandler<T>)handler)(sender, eventArgs), handler, eventArgs);
            }
        }

        /// <summary>
        /// Raises an event through the given handler list; the event arguments are built only when
        /// there are handlers.
        /// </summary>
        /// <typeparam name="T">The type of the event arguments.</typeparam>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="eventHandler">The handler list; may be null.</param>
        /// <param name="eventArgsFactory">Builds the event arguments.</param>
        public static void SafeRaise<T>(object sender, EventHandler<T> eventHandler, Func<T> eventArgsFactory)
        {
            AssertionHelper.NotNull(eventArgsFactory, nameof(eventArgsFactory));

            if (eventHandler != null)
            {
                SafeRaise(sender, eventHandler, eventArgsFactory());
            }
        }

        /// <summary>
        /// Raises an event through the given handler list.
        /// </summary>
        /// <param name="eventHandler">The handler list; may be null.</param>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="eventArgs">The event arguments.</param>
        public static void SafeRaise(this EventHandler eventHandler, object sender, EventArgs eventArgs)
        {
            SafeRaise(sender, eventHandler, eventArgs);
        }

        /// <summary>
        /// Raises an event through the given handler list.
        /// </summary>
        /// <typeparam name="T">The type of the event arguments.</typeparam>
        /// <param name="eventHandler">The handler list; may be null.</param>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="eventArgs">The event arguments.</param>
        public static void SafeRaise<T>(this EventHandler<T> eventHandler, object sender, T eventArgs)
        {
            SafeRaise(sender, eventHandler, eventArgs);
        }

        #endregion

        #region private methods

        private static void InvokeHandler(Action invocation, Delegate handler, object eventArgs)
        {
            try
            {
                invocation();
            }
            catch (Exception exception) when (!exception.IsCriticalException())
            {
                Logger.Error("Event handler '{0}' on '{1}' failed to handle event arguments '{2}'. The remaining handlers are still called.", exception, handler.Method, handler.Target, eventArgs);
            }
        }

        #endregion
    }
}
