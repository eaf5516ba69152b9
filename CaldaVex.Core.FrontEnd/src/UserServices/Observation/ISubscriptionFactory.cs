using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    /// <summary>
    /// Builds subscriptions from identifiers produced by the definition inflator. Callers should
    /// not assume one subscription per identifier; the returned count may differ.
    /// </summary>
    internal interface ISubscriptionFactory
    {
        /// <summary>
        /// Creates subscriptions from a set of subscription identifiers.
        /// </summary>
        /// <param name="subscriptionIdentifiers">The set of subscription identifiers to use as a basis for subscription creation.</param>
        /// <returns>Returns an enumerable collection of <see cref="ISubscription"/> objects.</returns>
        IEnumerable<ISubscription> GetSubscriptions(IEnumerable<SubscriptionIdentifier> subscriptionIdentifiers);
    }
}
