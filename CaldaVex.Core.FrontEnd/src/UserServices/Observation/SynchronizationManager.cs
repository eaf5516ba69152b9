/*
 * Emits one synchronization-complete response for each started synchronization, once the
 * subscription manager reports being synchronized. BeginSynchronization arms it;
 * FlushSynchronizationResponses emits the response at most once and then disarms it.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    internal sealed class SynchronizationManager : ISynchronizationManager
    {
        private readonly ISubscriptionManager _subscriptionManager;
        private long _synchronizationId;
        private bool _isSynchronizing;

        public SynchronizationManager(ISubscriptionManager subscriptionManager)
        {
            AssertionHelper.NotNull(subscriptionManager, "subscriptionManager");

            _subscriptionManager = subscriptionManager;
        }

        /// <summary>
        /// Calling this again before a successful flush replaces the pending id, so only the latest
        /// id is reported.
        /// </summary>
        public void BeginSynchronization(long newSynchronizationId)
        {
            _synchronizationId = newSynchronizationId;
            _isSynchronizing = true;
        }

        public IEnumerable<IPersistentResponse> FlushSynchronizationResponses()
        {
            // Example: after BeginSynchronization(7), flushes return empty while IsSynchronized is
            // false, then one response carrying 7, then empty again until the next begin.
            if (_isSynchronizing && _subscriptionManager.IsSynchronized)
            {
                _isSynchronizing = false;
                return new SynchronizationCompleteResponse(_synchronizationId).ToEnumerable<IPersistentResponse>();
            }

            return Enumerable.Empty<IPersistentResponse>();
        }
    }
}
