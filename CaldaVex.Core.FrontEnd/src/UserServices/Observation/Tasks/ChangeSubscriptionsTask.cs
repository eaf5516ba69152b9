/*
 * A scheduled unit of work that applies one subscription update and sends the responses it
 * produces. Run passes the update to the subscription provider and starts a synchronization under
 * the id given at construction. It then gathers pending responses from the subscription manager,
 * followed by the synchronization manager, and sends each through the response manager in that
 * order.
 */
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;
using System.Linq;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    internal sealed class ChangeSubscriptionsTask : ISchedulableTask
    {
        private readonly ISubscriptionManager _subscriptionManager;
        private readonly SubscriptionUpdate _subscriptionUpdate;
        private readonly ISessionModel _sessionModel;
        private readonly ISynchronizationManager _synchronizationManager;
        private readonly ISubscriptionProvider _subscriptionProvider;
        private readonly IPersistentResponseManager _responseManager;
        private readonly long _synchronizationId;

        /// <summary>
        /// responseManager is the one dependency not asserted. A null value is only noticed when
        /// Run has a response to send.
        /// </summary>
        public ChangeSubscriptionsTask(ISubscriptionManager subscriptionManager, SubscriptionUpdate subscriptionUpdate, ISessionModel sessionModel, ISynchronizationManager synchronizationManager, ISubscriptionProvider subscriptionProvider, IPersistentResponseManager responseManager, long synchronizationId)
        {
            AssertionHelper.NotNull(subscriptionManager, "subscriptionManager");
            AssertionHelper.NotNull(subscriptionUpdate, "subscriptionUpdate");
            AssertionHelper.NotNull(sessionModel, "sessionModel");
            AssertionHelper.NotNull(synchronizationManager, "synchronizationManager");
            AssertionHelper.NotNull(subscriptionProvider, "subscriptionProvider");

            _subscriptionManager = subscriptionManager;
            _subscriptionUpdate = subscriptionUpdate;
            _sessionModel = sessionModel;
            _synchronizationManager = synchronizationManager;
            _subscriptionProvider = subscriptionProvider;
            _synchronizationId = synchronizationId;
            _responseManager = responseManager;
        }

        public bool Run()
        {
            // Counting Added and Removed enumerates both collections for this log line before the
            // update is applied.
            Logger.Verbose("Processing change subscriptions task for update update '{0}' in session '{1}' by adding '{2}' subscriptions, removing '{3}' subscriptions, {4} existing solutions and beginning synchronization with ID '{5}'.", _subscriptionUpdate, _sessionModel.SessionId, _subscriptionUpdate.Added.Count(), _subscriptionUpdate.Removed.Count(), _subscriptionUpdate.Clear ? "clearing" : "not clearing", _synchronizationId);
            _subscriptionProvider.UpdateSubscription(_subscriptionUpdate);

            // Starting synchronization before the flushes lets the completion response be produced
            // in this same run if the subscription manager already reports being synchronized.
            // Otherwise the response stays pending for a later flush.
            _synchronizationManager.BeginSynchronization(_synchronizationId);

            var subscriptionResponses = _subscriptionManager.FlushSynchronizationResponses();
            var observationResponses = _synchronizationManager.FlushSynchronizationResponses();
            // Subscription responses come first in the concatenation, so any completion response
            // is sent after them.
            var responses = subscriptionResponses.Concat(observationResponses);

            foreach (IPersistentResponse response in responses)
            {
                _responseManager.SendPersistentResponse(response);
            }

            // Returns true on every path that does not throw.
            return true;
        }
    }
}
