/*
 * Chooses the subscriptions for a mobile device session: one initial live-stream screen
 * definition, a fixed list of global subscriptions, and a composite that bundles them. The device
 * identifier and push metadata mode given at construction decide whether the composite is wrapped
 * in a MetadataFlushingSubscription. That wrapping happens only for identifiers derived from
 * AbstractAndroidDeviceIdentifier when the mode is not None. GetGlobalSubscriptions is virtual so
 * that a subclass can extend the list.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Mobile.Device;

namespace CaldaVex.Core.FrontEnd.Mobile.Session
{
    internal class MobileSubscriptionPolicy : IDeviceSubscriptionPolicy
    {
        public MobileSubscriptionPolicy(IDeviceIdentifier deviceIdentifier,
            PushMessageMetadataGenerationMode pushMessageMetadataGenerationMode)
        {
            AssertionHelper.NotNull(deviceIdentifier, "deviceIdentifier");

            this.deviceIdentifier = deviceIdentifier;
            this.pushMessageMetadataGenerationMode = pushMessageMetadataGenerationMode;
        }

        /// <summary>
        /// Built from a single static definition, so every call on every instance yields the same
        /// one-element sequence pointing at the live-stream filter screen.
        /// </summary>
        public IEnumerable<ISubscriptionDefinition> InitialSubscriptionDefinitions
        {
            get { return LiveStreamSubscriptionDefinition.ToEnumerable(); }
        }

        public virtual IEnumerable<ISubscription> GetGlobalSubscriptions(ISessionModel sessionModel,
            IUserInfoManager userInfoManager, IPersistentResponseGenerator responseGenerator)
        {
            AssertionHelper.NotNull(sessionModel, "sessionModel");
            AssertionHelper.NotNull(userInfoManager, "userInfoManager");
            AssertionHelper.NotNull(responseGenerator, "responseGenerator");

            // Each call creates seven new subscription objects. Only the local-user and
            // unread-count subscriptions receive the session model, and the local-user one is
            // given its SessionState.
            return
                new ISubscription[]
                {
                    new LocalUserSubscription(sessionModel.SessionState, userInfoManager, responseGenerator),
                    new GlobalPrivateChatStateSubscription(responseGenerator),
                    new GlobalMultipartyChatStateSubscription(responseGenerator),
                    new GlobalConversationUnreadCountSubscription(responseGenerator, sessionModel),
                    new ClientPreferencesSubscription(responseGenerator),
                    new GlobalErrorsSubscription(responseGenerator),
                    new SessionConfigurationSubscription(responseGenerator)
                }.CreateEnumerable();
        }

        public ISubscription GetCompositeSubscription(IEnumerable<ISubscription> subscriptions,
            ISessionModel sessionModel, IUserInfoManager userInfoManager, IPersistentResponseGenerator responseGenerator)
        {
            AssertionHelper.NotNull(subscriptions, "subscriptions");
            AssertionHelper.NotNull(sessionModel, "sessionModel");
            AssertionHelper.NotNull(userInfoManager, "userInfoManager");
            AssertionHelper.NotNull(responseGenerator, "responseGenerator");

            ISubscription rawCompositeSubscription = new CompositeSubscription(subscriptions);
            // For example, an Android-derived identifier with any mode other than None gets the
            // flushing wrapper. An identifier of another type, or any identifier with mode None,
            // gets the plain composite.
            if (deviceIdentifier is AbstractAndroidDeviceIdentifier &&
                pushMessageMetadataGenerationMode != PushMessageMetadataGenerationMode.None)
            {
                return new MetadataFlushingSubscription(rawCompositeSubscription, sessionModel, userInfoManager,
                    responseGenerator);
            }
            return rawCompositeSubscription;
        }

        /// <summary>
        /// Static, so the descriptor is created once and shared by all policy instances.
        /// </summary>
        private static readonly ISubscriptionDefinition LiveStreamSubscriptionDefinition =
            new DeviceScreenIdentifier(DeviceScreenType.FilterScreen, UserServices.Session.WellKnownFilters.LiveStream.FilterId);

        private readonly IDeviceIdentifier deviceIdentifier;
        private readonly PushMessageMetadataGenerationMode pushMessageMetadataGenerationMode;
    }
}
