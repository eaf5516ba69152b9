using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// Represents a manager for publishing local presence to remote subscribers.
    /// </summary>
    internal sealed class SubscriberNotificationManager : BaseSubscriberNotificationManager
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriberNotificationManager" /> class.
        /// </summary>
        public SubscriberNotificationManager(IEndpointResolver<IWrappedLocalEndpoint> endpointResolver)
            : base(endpointResolver)
        {
        }

        /// <summary>
        /// Handles unacknowledged subscribers by raising the subscriber notification received event, and immediately
        /// acknowledging subscriber if applicable..
        /// </summary>
        /// <exception cref="InvalidOperationException">A remote email subscripton is unable to be acknowledged as it has terminated abnormally.</exception>
        /// <exception cref="RealTimeException">A real time exception has occurred.</exception>
        protected override void HandleUnacknowledgedSubscribers(IEnumerable<User> subscribers)
        {
            AssertionHelper.NotNull(subscribers, "subscribers");
            // Only the first subscriber is raised and acknowledged; the rest stay unacknowledged
            // for this call.
            User subscriber = subscribers.FirstOrDefault();
            // An empty sequence returns without raising or acknowledging anything.
            if (subscriber == null)
            {
                return;
            }

            // Count enumerates the sequence again, so subscribers is enumerated at least twice in
            // this method.
            Logger.Verbose(
                "Handling '{0}' unacknowledged subscribers by raising notification event and performing automatic acknowledgement of first subscriber '{1}' only.",
                subscribers.Count(),
                subscriber.Id);
            this.RaiseSubscriberNotificationReceived(subscriber.ToEnumerable());
            this.AcknowledgeSubscriber(subscriber);
        }
    }
}
