using System;
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.FrontEnd.Agent
{
    /// <summary>
    /// This contains information for asynchronously receiving a group of events.
    /// </summary>
    /// @since 17.3.1
    /// @esterpackage
    /// @analyzed 17.3.1
    internal sealed class GetEventsAsyncResult : AbstractAgentAsyncResult<IEnumerable<BaseSubscriptionEvent>>
    {
        private readonly IBufferedEventQueue bufferedEventQueue;
        private readonly IEventFilter eventFilter;

        /// <summary>
        /// Initializes a new instance of the <see cref="GetEventsAsyncResult"/> class.
        /// </summary>
        /// <param name="eventFilter">The event filter to use.</param>
        /// <param name="agentStateProvider">The agent state provider.</param>
        /// <param name="channelProvider">The channel provider.</param>
        /// <param name="bufferedEventQueue">The collection buffered events to search.</param>
        /// <param name="timeout">The time to wait for all events to be received in queue before timing out.</param>
        /// <param name="callback">The delegate that is called when the asynchronous process has been completed. The
        /// process method will be invoked on the execution thread of the caller of this method.</param>
        /// <param name="state">An object containing state information for the process.</param>
        /// @since 17.3
        public GetEventsAsyncResult(IEventFilter eventFilter, IAgentStateProvider agentStateProvider, IChannelProvider channelProvider, IBufferedEventQueue bufferedEventQueue, TimeSpan timeout, AsyncCallback callback, object state)
            : base(agentStateProvider, channelProvider, timeout, callback, state)
        {
            this.eventFilter = eventFilter;
            this.bufferedEventQueue = bufferedEventQueue;
        }

        /// <summary>
        /// Throws an exception if an error occurred while processing.
        /// </summary>
        /// @since 17.3.1
        public override void ThrowException()
        {
            // For this operation a timeout is not an error: it means no matching events arrived,
            // and the caller gets no exception.
            if (this.TimedOut) return;
            base.ThrowException();
        }

        /// <summary>
        /// Processes the event.
        /// </summary>
        /// @since 17.3.1
        protected override void Process()
        {
            Logger.Verbose("Processing operation to get events with filter '{0}'.", eventFilter.ToString());
            // Subscribing before the first check means an event added between the check and the
            // subscription still triggers a retry.
            this.bufferedEventQueue.EventAdded += OnEventAdded;

            // Checks events already buffered first; if some match, the operation completes
            // synchronously.
            TryGetEvents();
        }

        /// <summary>
        /// Performs cleanup operations when the <see cref="GetEventsAsyncResult"/> completes.
        /// </summary>
        /// @since 17.3.1
        protected override void OnComplete()
        {
            base.OnComplete();
            this.bufferedEventQueue.EventAdded -= OnEventAdded;
        }

        /// <summary>
        /// Attempts to get events with the specified filter.
        /// </summary>
        /// @since 17.3.1
        private void TryGetEvents()
        {
            var events = this.bufferedEventQueue.SafeGetAll(this.eventFilter).ToArray();
            // If nothing matches yet, the operation keeps waiting for OnEventAdded or for the
            // timeout.
            if (!events.Any()) return;

            Logger.Verbose("Successfully fetched '{0}' event(s) {1}.", events.Count(), CompletedSynchronously ? "synchronously" : "asynchronously");
            // Completion passes false even on the first call from Process; CompletedSynchronously
            // is only read for the log message.
            Complete(false, events.ToList());
        }

        /// <summary>
        /// Invoked when an event has been added to the event queue.
        /// </summary>
        /// <param name="sender">The event queue.</param>
        /// <param name="eventArgs">The event arguments.</param>
        /// @since 17.3.1
        private void OnEventAdded(object sender, EventArgs eventArgs)
        {
            // Events added after completion must not call Complete a second time.
            if (this.IsCompleted) return;
            TryGetEvents();
        }
    }
}
