using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Represents a subscription to the local user, whose ID is read from the session state each
    /// time, so the subscription follows the user the session is logged on as.
    /// </summary>
    internal sealed class LocalUserSubscription : AbstractUserSubscription
    {
        private readonly ISessionStateModel sessionStateModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalUserSubscription"/> class.
        /// </summary>
        /// <param name="sessionStateModel">The state of the session, which names the local user.</param>
        /// <param name="userInfoManager">The user info manager.</param>
        /// <param name="responseGenerator">The response generator.</param>
        public LocalUserSubscription(ISessionStateModel sessionStateModel, IUserInfoManager userInfoManager, IPersistentResponseGenerator responseGenerator)
            : base(userInfoManager, responseGenerator)
        {
            AssertionHelper.NotNull(sessionStateModel, "sessionStateModel");

            this.sessionStateModel = sessionStateModel;
        }

        /// <summary>
        /// Gets the ID of the local user.
        /// </summary>
        protected override string UserId => this.sessionStateModel.LocalUserId;

        /// <inheritdoc />
        public override string ToString()
        {
            return String.Format("[Local User Subscription: User ID='{0}']", UserId);
        }
    }
}
