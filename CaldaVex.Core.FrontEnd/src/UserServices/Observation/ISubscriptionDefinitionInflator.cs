using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using CaldaVex.Core.FrontEnd.UserServices.Observation.Policies;
using CaldaVex.Core.FrontEnd.UserServices.Protocol;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    /// <summary>
    /// Turns a subscription definition into the flat set of identifiers that the subscription
    /// factory consumes. The definition lists subscribable elements, and each element may resolve
    /// to several identifiers, so the output can be larger than the input.
    /// </summary>
    internal interface ISubscriptionDefinitionInflator
    {
        /// <summary>
        /// Resolves each subscribable element within a subscription definition into a collection of
        /// <see cref="SubscriptionIdentifier" /> objects.
        /// </summary>
        /// <param name="subscriptionDefinition">Contains a list of all of the <see cref="SubscribableElement" /> objects
        /// that shall be resolved.</param>
        /// <returns>An enumerable collection of <see cref="SubscriptionIdentifier" /> objects.</returns>
        IEnumerable<SubscriptionIdentifier> InflateSubscriptionDefinition(ISubscriptionDefinition subscriptionDefinition);
    }
}
