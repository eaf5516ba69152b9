using System;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription
{
    /// <summary>
    /// Subscription to one user, fixing the user id that the base user subscription reports on.
    /// </summary>
    internal class SpecificUserSubscription : AbstractUserSubscription
    {
        public SpecificUserSubscription(
            string userId, IUserInfoManager userInfoManager, IPersistentResponseGenerator responseGenerator) :
                base(userInfoManager, responseGenerator)
        {
            UserId = userId;
        }

        /// <summary>
        /// Set once in the constructor; the id is not checked here, so null is kept as given.
        /// </summary>
        protected override string UserId { get; }
        
        public override string ToString()
        {
            return String.Format("[User Specific Subscription: User ID='{0}']", UserId);
        }
    }
}
