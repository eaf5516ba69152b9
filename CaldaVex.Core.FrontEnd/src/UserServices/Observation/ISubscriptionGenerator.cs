using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.UserServices.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    /// <summary>
    /// Covers the full path from a client's subscription definition to subscriptions. This is the
    /// inflate-then-create sequence behind one call, so callers do not handle identifiers directly.
    /// </summary>
    internal interface ISubscriptionGenerator
    {
        /// <summary>
        /// Generates a collection of <see cref="ISubscription"/> objects with a given <see cref="ISubscriptionDefinition"/>.
        /// </summary>
        /// <param name="subscriptionDefinition">A structure containing a list of all of the elements the subscriptions shall
        /// be based on.</param>
        /// <returns>An enumerable of <see cref="ISubscription"/> objects.</returns>
        IEnumerable<ISubscription> GetSubscriptions(ISubscriptionDefinition subscriptionDefinition);
    }
}
