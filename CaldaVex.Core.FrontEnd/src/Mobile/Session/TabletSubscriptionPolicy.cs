using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription;

namespace CaldaVex.Core.FrontEnd.Mobile.Session
{
    /// <summary>
    /// Subscription policy for tablet devices.
    /// The main difference between this policy and the mobile one is that
    /// the tablet needs to know about an add-ins session subscription,
    /// while the mobile device does not (since it doesn't have near-immediate
    /// data needs for add-ins, unlike the tablet).
    /// </summary>
    internal sealed class TabletSubscriptionPolicy : MobileSubscriptionPolicy
    {
        /// <summary>
        /// Init-only sense to enforce immutability after construction.
        /// </summary>
        /// <remarks>
        /// Init-only sense to eliminate the need for defensive copies and
        /// simplify future refactoring into a proper value object.
        /// </remarks>
        /// <param name="deviceIdentifier">Non-<c>null</c> device identifier.</param>
        public TabletSubscriptionPolicy(IDeviceIdentifier deviceIdentifier, PushMessageMetadataGenerationMode pushMessageMetadataGenerationMode)
            : base(deviceIdentifier, pushMessageMetadataGenerationMode)
        {
            /* Nothing to do. */
        }

        /// <inheritdoc />
        public override IEnumerable<ISubscription> GetGlobalSubscriptions(
            ISessionModel sessionModel, IUserInfoManager userInfoManager, IPersistentResponseGenerator responseGenerator)
        {
            // The checks repeat the base class checks so that a null argument fails here, before
            // the base list is built or the add-ins subscription is created.
            AssertionHelper.NotNull(sessionModel, "sessionModel");
            AssertionHelper.NotNull(userInfoManager, "userInfoManager");
            AssertionHelper.NotNull(responseGenerator, "responseGenerator");

            // The tablet list is the full mobile list with one add-ins subscription appended at
            // the end. The base entries keep their order, so a reader of the sequence still sees
            // the same leading entries as on a phone.
            return base.GetGlobalSubscriptions(sessionModel, userInfoManager, responseGenerator)
                       .Concat(new AddInsSubscription(responseGenerator).ToEnumerable());
        }
    }
}
