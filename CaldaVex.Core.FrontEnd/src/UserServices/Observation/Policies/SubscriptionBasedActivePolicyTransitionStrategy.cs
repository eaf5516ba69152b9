using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    /// <summary>
    /// The transition into active observation: the responses that failed or were kept while the
    /// session was not active are sent first, in the order they were queued, followed by the unread
    /// counts the subscriptions hold.
    /// </summary>
    internal sealed class SubscriptionBasedActivePolicyTransitionStrategy : BaseActivePolicyTransitionStrategy
    {
        private readonly ISubscriptionManager subscriptionManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionBasedActivePolicyTransitionStrategy"/> class.
        /// </summary>
        /// <param name="subscriptionManager">The subscriptions of the session.</param>
        /// <param name="sessionModel">The session model.</param>
        /// <param name="responseManager">The manager that sends the persistent responses.</param>
        /// <param name="responseGenerator">The generator of the persistent responses.</param>
        public SubscriptionBasedActivePolicyTransitionStrategy(ISubscriptionManager subscriptionManager, ISessionModel sessionModel, IPersistentResponseManager responseManager, IPersistentResponseGenerator responseGenerator)
            : base(sessionModel, responseManager, responseGenerator)
        {
            AssertionHelper.NotNull(subscriptionManager, "subscriptionManager");
            AssertionHelper.NotNull(sessionModel, "sessionModel");
            AssertionHelper.NotNull(responseManager, "responseManager");
            AssertionHelper.NotNull(responseGenerator, "responseGenerator");

            this.subscriptionManager = subscriptionManager;
        }

        /// <summary>
        /// Sends the pending responses, then the unread counts.
        /// </summary>
        public override void Transition()
        {
            var pendingResponses = SessionModel.PendingResponses;
            Logger.Verbose("Transitioning to active observation by sending '{0}' pending responses and the unread counts.", pendingResponses.Count);
            while (pendingResponses.Count > 0)
            {
                ResponseManager.SendPersistentResponse(pendingResponses.Dequeue());
            }

            SendPersistentResponses(this.subscriptionManager.FlushUnreadCountChangedResponses());
        }
    }
}
