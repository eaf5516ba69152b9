using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    /// <summary>
    /// The failed response policy of an active session. Deltas are reverted as by the base policy;
    /// a failed search or directory response is kept for resending only while a subscription still
    /// wants it, and is dropped otherwise.
    /// </summary>
    internal sealed class SubscriptionBasedActiveFailedResponsePolicy : BaseFailedResponsePolicy
    {
        private readonly ISubscriptionManager subscriptionManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionBasedActiveFailedResponsePolicy"/> class.
        /// </summary>
        /// <param name="subscriptionManager">The subscriptions that decide whether a response is resent.</param>
        /// <param name="sessionModel">The session model.</param>
        /// <param name="sessionDelta">The session delta.</param>
        /// <param name="responseManager">The manager that sends the persistent responses.</param>
        public SubscriptionBasedActiveFailedResponsePolicy(ISubscriptionManager subscriptionManager, ISessionModel sessionModel, ISessionDelta sessionDelta, IPersistentResponseManager responseManager)
            : base(sessionModel, sessionDelta)
        {
            AssertionHelper.NotNull(subscriptionManager, "subscriptionManager");
            AssertionHelper.NotNull(responseManager, "responseManager");

            this.subscriptionManager = subscriptionManager;
        }

        /// <summary>
        /// Keeps the history search response for resending if its search is still subscribed.
        /// </summary>
        public override void Handle(HistorySearchResponse historySearchResponse)
        {
            AssertionHelper.NotNull(historySearchResponse, "historySearchResponse");

            if (!this.subscriptionManager.ShouldResendHistoryResponse(historySearchResponse.SearchId))
            {
                Logger.Verbose("Dropping failed history search response for search '{0}' as no subscription wants it resent.", historySearchResponse.SearchId);
                return;
            }

            base.Handle(historySearchResponse);
        }

        /// <summary>
        /// Keeps the group directory response for resending if the group directory is still subscribed.
        /// </summary>
        public override void Handle(GroupDirectoryResponse groupDirectoryResponse)
        {
            AssertionHelper.NotNull(groupDirectoryResponse, "groupDirectoryResponse");

            if (!this.subscriptionManager.ShouldResendGroupDirectoryResponse())
            {
                Logger.Verbose("Dropping failed group directory response as no subscription wants it resent.");
                return;
            }

            base.Handle(groupDirectoryResponse);
        }
    }
}
