using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    /// <summary>
    /// Scheduled task that sends the pending unread counts of a session: over the persistent
    /// connection when the session has one, otherwise as push responses through the push observer.
    /// With neither observer the counts stay pending for the next run.
    /// </summary>
    internal sealed class SendUnreadCountsTask : ISchedulableTask
    {
        private readonly ISubscriptionManager subscriptionManager;
        private readonly IPushResponseGenerator pushResponseGenerator;
        private readonly IObserverManager observerManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="SendUnreadCountsTask"/> class.
        /// </summary>
        /// <param name="subscriptionManager">The subscriptions that flush the unread counts for the persistent connection.</param>
        /// <param name="pushResponseGenerator">The generator of the unread count push responses.</param>
        /// <param name="observerManager">The observers of the session.</param>
        public SendUnreadCountsTask(ISubscriptionManager subscriptionManager, IPushResponseGenerator pushResponseGenerator, IObserverManager observerManager)
        {
            AssertionHelper.NotNull(subscriptionManager, "subscriptionManager");
            AssertionHelper.NotNull(pushResponseGenerator, "pushResponseGenerator");
            AssertionHelper.NotNull(observerManager, "observerManager");

            this.subscriptionManager = subscriptionManager;
            this.pushResponseGenerator = pushResponseGenerator;
            this.observerManager = observerManager;
        }

        /// <summary>
        /// Sends the unread counts through whichever observer the session has.
        /// </summary>
        /// <returns>Always <see langword="true" />.</returns>
        public bool Run()
        {
            var persistentObserver = this.observerManager.PersistentObserver;
            if (persistentObserver != null)
            {
                Logger.Verbose("Sending unread counts over the persistent connection.");
                foreach (var response in this.subscriptionManager.FlushUnreadCountChangedResponses())
                {
                    persistentObserver.PersistentResponseManager.SendPersistentResponse(response);
                }

                return true;
            }

            var pushObserver = this.observerManager.PushObserver;
            if (pushObserver != null)
            {
                Logger.Verbose("Sending unread counts as push responses.");
                foreach (var bundle in this.pushResponseGenerator.FlushGroupUnreadCountResponses())
                {
                    pushObserver.PushResponseManager.SendPushResponse(bundle.Response, bundle.Options);
                }

                return true;
            }

            Logger.Verbose("Skipping sending of unread counts as the session has no observer.");
            return true;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return "[Send Unread Counts Task]";
        }
    }
}
