namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    using System.Collections.Generic;
    using CaldaVex.Core.FrontEnd.UserServices;
    using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
    using CaldaVex.Core.FrontEnd.UserServices.Model;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
    using CaldaVex.Core.FrontEnd.UserServices.Observation;
    using CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.Mobile.Device;

    /// <summary>
    /// Contract of <see cref="MobileSubscriptionPolicy"/>, as its callers use it.
    /// </summary>
    internal interface IDeviceSubscriptionPolicy
    {
        /// <summary>
        /// A new session starts subscribed only to the live-stream filter screen.
        /// </summary>
        IEnumerable<ISubscriptionDefinition> InitialSubscriptionDefinitions { get; }

        /// <summary>
        /// Get global subscriptions.
        /// </summary>
        /// <param name="sessionModel">The session model.</param>
        /// <param name="userInfoManager">The user info manager.</param>
        /// <param name="responseGenerator">The response generator.</param>
        /// <returns>The result.</returns>
        IEnumerable<ISubscription> GetGlobalSubscriptions(ISessionModel sessionModel, IUserInfoManager userInfoManager, IPersistentResponseGenerator responseGenerator);

        /// <summary>
        /// Get composite subscription.
        /// </summary>
        /// <param name="subscriptions">The subscriptions.</param>
        /// <param name="sessionModel">The session model.</param>
        /// <param name="userInfoManager">The user info manager.</param>
        /// <param name="responseGenerator">The response generator.</param>
        /// <returns>The result.</returns>
        ISubscription GetCompositeSubscription(IEnumerable<ISubscription> subscriptions, ISessionModel sessionModel, IUserInfoManager userInfoManager, IPersistentResponseGenerator responseGenerator);
    }
}
