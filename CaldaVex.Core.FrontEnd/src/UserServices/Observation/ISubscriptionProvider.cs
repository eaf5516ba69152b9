using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    /// <summary>
    /// Holds the current subscription for a client. UpdateSubscription applies changes requested by
    /// the user, so readers of Subscription may see a different instance before and after an
    /// update.
    /// </summary>
    internal interface ISubscriptionProvider
    {
        /// <summary>
        /// Provides the <see cref="ISubscription"/> object.
        /// </summary>
        ISubscription Subscription { get; }

        /// <summary>
        /// An action that gets performed when the subscription gets updated by the user.
        /// </summary>
        /// <param name="update">A structure containing an instance of a class derived from
        /// <see cref="SubscriptionUpdateType" />.
        /// </param>
        void UpdateSubscription(SubscriptionUpdate update);
    }
}
