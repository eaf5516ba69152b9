/*
 * Decides which presence categories to publish or expire for an endpoint. Publication methods
 * choose container and instance ids and build XML-bearing categories through
 * IPresenceCategoryFactory. Removal paths build state categories without XML through the wrapped
 * factory and give them a zero time-based expiry. Instance ids come from GRUU-derived values,
 * InstanceIdConstants, or fixed literals shared between user-state publication and reset. Every
 * method returns a new list filled eagerly, so argument checks and factory calls happen at call
 * time, and nothing is kept between calls beyond the injected collaborators.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Presence
{
    internal sealed class PresenceCategoryGenerator : IPresenceCategoryGenerator
    {
        /// <summary>
        /// Used as literal container ids; Container0Id is also passed as instance id 0 in the
        /// aggregate-state methods.
        /// </summary>
        private const int Container0Id = 0;
        private const int Container2Id = 2;
        private const int Container3Id = 3;
        
        /// <summary>
        /// Six container ids shared by aggregate-state deletion and photo publication, so each of
        /// those methods yields six categories, in this order.
        /// </summary>
        private static readonly IEnumerable<int> UserStateAggregationContainerIds = EnumerableUtilities.CreateEnumerable(100, 200, 300, 400, 500, 32000);

        private readonly IPresenceCategoryFactory presenceCategoryFactory;

        private readonly IWrappedInstanceIdGenerator instanceIdGenerator;

        /// <summary>
        /// Used directly when a category needs no XML body, through the overload that takes only
        /// name, instance id and container id.
        /// </summary>
        private readonly IWrappedPresenceCategoryFactory underlyingPresenceCategoryFactory;

        /// <summary>
        /// Supplies the time written into photo categories.
        /// </summary>
        private readonly ITimestampProvider timestampProvider;
        
        public PresenceCategoryGenerator(IPresenceCategoryFactory presenceCategoryFactory, IWrappedInstanceIdGenerator instanceIdGenerator, IWrappedPresenceCategoryFactory underlyingPresenceCategoryFactory, ITimestampProvider timestampProvider)
        {
            AssertionHelper.NotNull(presenceCategoryFactory, "presenceCategoryFactory");
            AssertionHelper.NotNull(instanceIdGenerator, "instanceIdGenerator");
            AssertionHelper.NotNull(underlyingPresenceCategoryFactory, "underlyingPresenceCategoryFactory");
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");

            this.presenceCategoryFactory = presenceCategoryFactory;
            this.instanceIdGenerator = instanceIdGenerator;
            this.underlyingPresenceCategoryFactory = underlyingPresenceCategoryFactory;
            this.timestampProvider = timestampProvider;
        }

        /// <summary>
        /// true maps to Available and false to Offline. The same flag fills the contact card
        /// automaton element, so an online publication also marks the contact as an automaton. Both
        /// categories go to container 0, with the aggregate state at instance id 0.
        /// </summary>
        public ICollection<IWrappedPresenceCategoryWithMetadata> GetAggregateStatePublicationCategories(bool isOnline, ClientDeviceType clientDeviceType)
        {
            var machinePresenceState = isOnline ? (int)WrappedPresenceState.Available : (int)WrappedPresenceState.Offline;
            var aggregateStateCategory = presenceCategoryFactory.CreateAggregateStateCategory(machinePresenceState, Container0Id, Container0Id, clientDeviceType);
            var contactCardCategory = presenceCategoryFactory.CreateContactCardCategory(isOnline, InstanceIdConstants.AutomatonContactCardInstanceId, Container0Id);

            return new List<IWrappedPresenceCategoryWithMetadata>
                   {
                       aggregateStateCategory,
                       contactCardCategory
                   };
        }

        public ICollection<IWrappedPresenceCategoryWithMetadata> GetDevicePublicationCategories(string localUserId, string endpointId, string gruu, SupportedModalities supportedModalities)
        {
            AssertionHelper.NotNull(localUserId, "localUserId");
            AssertionHelper.NotNull(endpointId, "endpointId");
            AssertionHelper.NotNull(gruu, "gruu");

            // The device instance id is derived from the GRUU using the device mask width from
            // InstanceIdConstants.
            var deviceInstanceId = instanceIdGenerator.CreateInstanceId(gruu, InstanceIdConstants.NumberOfBitsInMaskForDeviceInstanceId);
            var deviceCategory = presenceCategoryFactory.CreateDeviceCategory(deviceInstanceId, Container2Id, localUserId, endpointId, gruu, supportedModalities);

            return new List<IWrappedPresenceCategoryWithMetadata>
                   {
                       deviceCategory,
                   };
        }

        public ICollection<IWrappedPresenceCategoryWithMetadata> GetMachineStatePublicationCategories(PresenceState machineState, ClientDeviceType clientDeviceType, string gruu)
        {
            // gruu is required because the machine-state instance id is derived from it.
            UcmaAssertionHelper.ValidMachinePresenceState(machineState, "machineState");
            AssertionHelper.NotNull(gruu, "gruu");

            var machineStateInstanceId = instanceIdGenerator.CreateInstanceId(gruu, InstanceIdConstants.NumberOfBitsInMaskForMachineStateInstanceId);
            // This sets fixed high bits on the generated id. BaseMachineStateInstanceId is
            // 0x30000000, so a generated id of 0x1234 becomes 0x30001234.
            machineStateInstanceId = InstanceIdConstants.BaseMachineStateInstanceId | machineStateInstanceId;

            var wrappedMachineState = (int)machineState.ToWrappedPresenceState();

            // The same state and instance id are published twice, first in container 2 and then in
            // container 3, and the result keeps that order.
            var machineStateCategoryInContainer2 = presenceCategoryFactory.CreateMachineStateCategory(wrappedMachineState, machineStateInstanceId, Container2Id, clientDeviceType);
            var machineStateCategoryInContainer3 = presenceCategoryFactory.CreateMachineStateCategory(wrappedMachineState, machineStateInstanceId, Container3Id, clientDeviceType);

            return new List<IWrappedPresenceCategoryWithMetadata>
                   {
                       machineStateCategoryInContainer2,
                       machineStateCategoryInContainer3,
                   };
        }

        public ICollection<IWrappedPresenceCategoryWithMetadata> GetServicesPublicationCategories(string localUserId)
        {
            AssertionHelper.NotNull(localUserId, "localUserId");

            var servicesCategory = presenceCategoryFactory.CreateServicesCategory(localUserId, Container0Id);

            return new List<IWrappedPresenceCategoryWithMetadata>
                   {
                       servicesCategory,
                   };
        }

        /// <summary>
        /// Returns four categories in order: the user state in container 2, a second state in
        /// container 3, then expired aggregation entries for containers 2 and 3.
        /// </summary>
        public ICollection<IWrappedPresenceCategoryWithMetadata> GetUserStatePublicationCategories(PresenceState userState)
        {
            UcmaAssertionHelper.ValidUserPresenceState(userState, "userState");
            
            var wrappedUserPresenceState = (int)userState.ToWrappedPresenceState();
            // Installation entries share one instance id across containers 2 and 3, as do
            // aggregation entries. GetUserStateResetCategories repeats these literals, so changing
            // them here alone would make reset target different ids.
            var userStateInstallationNoteInContainer2InstanceId = 0x20000000;
            var userStateInstallationNoteInContainer3InstanceId = 0x20000000;
            var userStateAggregationNoteInContainer2InstanceId = 0x24000000;
            var userStateAggregationNoteInContainer3InstanceId = 0x24000000;
            
            var userStateCategory = presenceCategoryFactory.CreateUserStateCategory(wrappedUserPresenceState, userStateInstallationNoteInContainer2InstanceId, Container2Id);
            // Set after creation so the returned category carries Persistent whatever policy the
            // factory assigned.
            userStateCategory.ExpiryPolicy = WrappedExpiryPolicy.Persistent;

            // For DoNotDisturb, container 3 gets the fixed urgent-interruptions-only body; any
            // other state gets a state category without XML at the same instance id.
            var otherUserStateCategory = userState == PresenceState.DoNotDisturb
                                             ? presenceCategoryFactory.CreateUrgentInterruptionsOnlyUserStateCategory(userStateInstallationNoteInContainer3InstanceId, Container3Id)
                                             : underlyingPresenceCategoryFactory.CreatePresenceCategoryWithMetadata("state", userStateInstallationNoteInContainer3InstanceId, Container3Id);
            otherUserStateCategory.ExpiryPolicy = WrappedExpiryPolicy.Persistent;

            // Built without XML and passed through ExpireStatePresenceCategory, so both
            // aggregation entries are returned with a zero time-based expiry.
            var aggregationUserStateCategoryInContainer2 = underlyingPresenceCategoryFactory.CreatePresenceCategoryWithMetadata("state", userStateAggregationNoteInContainer2InstanceId, Container2Id);
            var aggregationUserStateCategoryInContainer3 = underlyingPresenceCategoryFactory.CreatePresenceCategoryWithMetadata("state", userStateAggregationNoteInContainer3InstanceId, Container3Id);

            return new List<IWrappedPresenceCategoryWithMetadata>
                   {
                       userStateCategory,
                       otherUserStateCategory,
                       ExpireStatePresenceCategory(aggregationUserStateCategoryInContainer2),
                       ExpireStatePresenceCategory(aggregationUserStateCategoryInContainer3)
                   };
        }

        /// <summary>
        /// One state category per aggregation container, each at instance id 0 and expired with
        /// zero time, giving six entries.
        /// </summary>
        public ICollection<IWrappedPresenceCategoryWithMetadata> GetAggregateStateDeletionCategories()
        {
            return UserStateAggregationContainerIds.Select(cid => ExpireStatePresenceCategory(underlyingPresenceCategoryFactory.CreatePresenceCategoryWithMetadata("state", Container0Id, cid))).ToList();
        }

        /// <summary>
        /// Expires the same four container and instance id pairs that
        /// GetUserStatePublicationCategories publishes, user-state entries first, then aggregation
        /// entries.
        /// </summary>
        public ICollection<IWrappedPresenceCategoryWithMetadata> GetUserStateResetCategories()
        {
            var aggregationUserStateCategoryInContainer2 = underlyingPresenceCategoryFactory.CreatePresenceCategoryWithMetadata("state", 0x24000000, Container2Id);
            var aggregationUserStateCategoryInContainer3 = underlyingPresenceCategoryFactory.CreatePresenceCategoryWithMetadata("state", 0x24000000, Container3Id);

            var userStateCategoryInContainer2 = underlyingPresenceCategoryFactory.CreatePresenceCategoryWithMetadata("state", 0x20000000, Container2Id);
            var userStateCategoryInContainer3 = underlyingPresenceCategoryFactory.CreatePresenceCategoryWithMetadata("state", 0x20000000, Container3Id);

            return new List<IWrappedPresenceCategoryWithMetadata>
                   {
                       ExpireStatePresenceCategory(userStateCategoryInContainer2),
                       ExpireStatePresenceCategory(userStateCategoryInContainer3),
                       ExpireStatePresenceCategory(aggregationUserStateCategoryInContainer2),
                       ExpireStatePresenceCategory(aggregationUserStateCategoryInContainer3),
                   };
        }

        public ICollection<IWrappedPresenceCategoryWithMetadata> GetUserPhotoPublicationCategories(string ewsUrl, string userEmail, string hash)
        {
            AssertionHelper.NotNullOrEmpty(ewsUrl, "ewsUrl");
            AssertionHelper.NotNullOrEmpty(userEmail, "userEmail");
            AssertionHelper.NotNullOrEmpty(hash, "hash");

            // Read once so all six photo categories share one updated value; the s format gives
            // yyyy-MM-ddTHH:mm:ss in the invariant culture, with no offset.
            var utcTime = timestampProvider.GetDateTimeOffset().ToString("s", CultureInfo.InvariantCulture);

            // Every container gets a photo category at PhotoContactCardInstanceId. ToList runs the
            // factory for all six at once, so a failing check there throws from this call rather
            // than when the list is read.
            return UserStateAggregationContainerIds.Select(cid => presenceCategoryFactory.CreateUserPhotoCategory(ewsUrl, userEmail, utcTime, hash, InstanceIdConstants.PhotoContactCardInstanceId, cid)).ToList();
        }

        /// <summary>
        /// Changes and returns the same object it receives, which lets callers wrap a factory call
        /// inline. The Time policy with Expires 0 is applied to every category this class expires.
        /// </summary>
        private static IWrappedPresenceCategoryWithMetadata ExpireStatePresenceCategory(IWrappedPresenceCategoryWithMetadata presenceCategoryToExpire)
        {
            AssertionHelper.NotNull(presenceCategoryToExpire, "presenceCategoryToExpire");

            presenceCategoryToExpire.ExpiryPolicy = WrappedExpiryPolicy.Time;
            presenceCategoryToExpire.Expires = 0;

            return presenceCategoryToExpire;
        }
    }
}
