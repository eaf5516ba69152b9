/*
 * Builds the per-device notification preference objects for a mobile session: the policy that
 * decides what push notifications carry, the generator for initialization responses, the command
 * manager, and the preferences model that loads and periodically saves stored preferences.
 * Sessions without instant messaging get simple policy and model types, while the rest get a
 * policy chosen by a visitor over the mobile device type and a generic preferences model. Storage
 * is keyed by device family (Android, Apple or generic), and Apple devices read through a chain of
 * upgradable readers so older stored formats reach the v3.1 package.
 */
namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
    using System;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Scheduling;
    using CaldaVex.Core.Common.Scheduling.Tasks;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.FrontEnd.UserServices;
    using CaldaVex.Core.FrontEnd.UserServices.Model;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
    using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
    using CaldaVex.Core.FrontEnd.UserServices.Preferences;
    using CaldaVex.Core.FrontEnd.Mobile.Device;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;
    using CaldaVex.Core.FrontEnd.Mobile.Preferences.V25;
    using CaldaVex.Core.FrontEnd.Mobile.Preferences.V210;
    using CaldaVex.Core.FrontEnd.Mobile.Preferences.V31;

    /// <summary>
    ///     Class that implements a platform factory for creating notification preferences policies and objects related to
    ///     generic notification preferences
    /// </summary>
    internal sealed class NotificationPreferencesPlatformFactory : INotificationPreferencesPlatformFactory
    {
        #region Static Read-Only Fields

        /// <summary>
        /// How often queued preference writes are scheduled; it feeds the RegularSchedulingPolicy
        /// behind the saver's timer, so at most one scheduled save runs per 30 seconds.
        /// </summary>
        private static readonly TimeSpan PreferencesSaveInterval = TimeSpan.FromSeconds(30);

        #endregion

        #region Fields

        /// <summary>
        /// Shared by every reader and writer built here, so all preference storage for this factory
        /// goes through the same translator.
        /// </summary>
        private readonly IRepositoryTranslator repositoryTranslator;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="NotificationPreferencesPlatformFactory" /> class.
        /// </summary>
        /// <param name="repositoryTranslator">
        ///     The repository translator.
        /// </param>
        public NotificationPreferencesPlatformFactory(
            IRepositoryTranslator repositoryTranslator)
        {
            AssertionHelper.NotNull<IRepositoryTranslator>(repositoryTranslator, "repositoryTranslator");

            this.repositoryTranslator = repositoryTranslator;
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Gets an instance of an <see cref="INotificationPreferencesPolicy" />.
        /// </summary>
        /// <param name="deviceIdentifier">
        ///     The device identifier.
        /// </param>
        /// <param name="sessionModel">
        ///     The session model.
        /// </param>
        /// <returns>
        ///     An instance of an <see cref="INotificationPreferencesPolicy" />.
        /// </returns>
        public INotificationPreferencesPolicy GetNotificationPreferencesPolicy(
            IDeviceIdentifier deviceIdentifier,
            ISessionModel sessionModel)
        {
            AssertionHelper.NotNull(deviceIdentifier, "deviceIdentifier");
            AssertionHelper.NotNull(sessionModel, "sessionModel");

            // Sessions without the instant messaging flag get the simple policy regardless of
            // device type, which is why the mobile type check below only applies to instant
            // messaging sessions.
            if (!sessionModel.SupportedModalities.HasFlag(SupportedModalities.InstantMessaging))
            {
                return new SimpleNotificationPreferencesPolicy();
            }

            // The visitor below only handles mobile device identifiers, so any other identifier is
            // rejected here before the cast.
            AssertionHelper.OfType(deviceIdentifier, typeof(IMobileDeviceIdentifier), "deviceIdentifier");

            // Double dispatch: the identifier calls the Visit overload for its own concrete type,
            // which picks the Android, Apple or generic policy.
            return ((IMobileDeviceIdentifier)deviceIdentifier).Accept(
                new NotificationPreferencesPolicyMobileDeviceIdentifierVisitor(
                    sessionModel));
        }

        /// <summary>
        ///     Gets an instance of a <see cref="IInitializationResponsePreferencesGenerator" />.
        /// </summary>
        /// <param name="deviceIdentifier">
        ///     The device identifier.
        /// </param>
        /// <param name="sessionModel">
        ///     The session model.
        /// </param>
        /// <returns>
        ///     An instance of a new <see cref="IInitializationResponsePreferencesGenerator" />.
        /// </returns>
        public IInitializationResponsePreferencesGenerator GetInitializationResponsePreferencesGenerator(
            IDeviceIdentifier deviceIdentifier,
            ISessionModel sessionModel)
        {
            AssertionHelper.NotNull(deviceIdentifier, "deviceIdentifier");
            AssertionHelper.NotNull(sessionModel, "sessionModel");

            // The device identifier is only null-checked; every device type gets the same generic
            // generator built from the session model.
            return new GenericInitializationResponsePreferencesGenerator(
                sessionModel);
        }

        /// <summary>
        ///     Gets an instance of an <see cref="ICommandManager" />.
        /// </summary>
        /// <param name="deviceIdentifier">
        ///     The device identifier.
        /// </param>
        /// <param name="notificationPreferencesModel">
        ///     The notification preferences model.
        /// </param>
        /// <returns>
        ///     An instance of an <see cref="ICommandManager" />.
        /// </returns>
        public ICommandManager GetCommandManager(
            IDeviceIdentifier deviceIdentifier,
            IPreferencesModel notificationPreferencesModel)
        {
            AssertionHelper.NotNull(deviceIdentifier, "deviceIdentifier");
            // Only generic preferences models are accepted, since GenericCommandManager is built
            // from the as-cast on the next line.
            AssertionHelper.OfType(notificationPreferencesModel, typeof(IGenericNotificationPreferencesModel), "notificationPreferencesModel");

            return new GenericCommandManager(notificationPreferencesModel as IGenericNotificationPreferencesModel);
        }

        /// <summary>
        ///     Gets an instance of a <see cref="IPreferencesModel" />.
        /// </summary>
        /// <param name="deviceIdentifier">
        ///     The device identifier.
        /// </param>
        /// <param name="groupsModel">
        ///     The groups model.
        /// </param>
        /// <param name="usersModel">
        ///     The users model.
        /// </param>
        /// <param name="multipartyChatModelCollection">
        ///     The multiparty chat model collection.
        /// </param>
        /// <param name="filterSettingsModelCollection">
        ///     The filter settings model collection.
        /// </param>
        /// <param name="readableCustomPreferencesEnvironment">
        ///     The readable custom preferences environment.
        /// </param>
        /// <param name="writableCustomPreferencesEnvironment">
        ///     The writable custom preferences environment.
        /// </param>
        /// <param name="scheduledTaskTimerFactory">
        ///     The scheduled task timer factory.
        /// </param>
        /// <param name="supportedModalities">
        ///     The supported modalities.
        /// </param>
        /// <returns>
        ///     An instance of an <see cref="IPreferencesModel" />.
        /// </returns>
        public IPreferencesModel GetNotificationPreferencesModel(
            IDeviceIdentifier deviceIdentifier,
            IGroupModelCollection groupsModel,
            IUserModelCollection usersModel,
            IMultipartyChatModelCollection multipartyChatModelCollection,
            IFilterSettingsModelCollection filterSettingsModelCollection,
            IReadableCustomPreferencesEnvironment readableCustomPreferencesEnvironment,
            IWritableCustomPreferencesEnvironment writableCustomPreferencesEnvironment,
            IScheduledTaskTimerFactory scheduledTaskTimerFactory,
            SupportedModalities supportedModalities)
        {
            AssertionHelper.NotNull(deviceIdentifier, "deviceIdentifier");
            AssertionHelper.NotNull(groupsModel, "groupsModel");
            AssertionHelper.NotNull(filterSettingsModelCollection, "filterSettingsModelCollection");
            AssertionHelper.NotNull(readableCustomPreferencesEnvironment, "readableCustomPreferencesEnvironment");
            AssertionHelper.NotNull(writableCustomPreferencesEnvironment, "writableCustomPreferencesEnvironment");
            AssertionHelper.NotNull(scheduledTaskTimerFactory, "scheduledTaskTimerFactory");

            // The loader reads a stored V31 package through the device-specific reader and
            // converts it into the in-memory generic package; GetReader throws ArgumentException
            // for unknown device types, so this fails before any writer or saver is created.
            PreferencesPackageLoader<GenericNotificationPreferencesPackage, V31GenericNotificationPreferencesPackage>
                genericNotificationPreferencesPackageLoader =
                    new PreferencesPackageLoader
                        <GenericNotificationPreferencesPackage, V31GenericNotificationPreferencesPackage>(
                        this.GetReader(deviceIdentifier),
                        readableCustomPreferencesEnvironment,
                        new GenericNotificationPreferencesPackageConverter(),
                        "generic notification");

            // The writer key comes from GetPreferencesKey, while GetReader repeats the same
            // literal keys; both must stay in step or saved preferences would be written under one
            // key and read from another.
            V31GenericNotificationPreferencesWriter mobileV31GenericNotificationPreferencesWriter =
                new V31GenericNotificationPreferencesWriter(
                    this.repositoryTranslator,
                    GetPreferencesKey(deviceIdentifier));

            // Saves go through a buffered timer wrapped around a scheduled timer that fires every
            // PreferencesSaveInterval, with writes staged in a MaxLimitAsyncOperationBuffer, so
            // changes are persisted in batches rather than on every edit. A separate converter
            // instance is used from the loader's.
            PreferencesPackageSaver<GenericNotificationPreferencesPackage, V31GenericNotificationPreferencesPackage>
                genericNotificationPreferencesPackageSaver =
                    new PreferencesPackageSaver
                        <GenericNotificationPreferencesPackage, V31GenericNotificationPreferencesPackage>(
                        scheduledTaskTimerFactory.CreateBufferedTaskTimer(
                            scheduledTaskTimerFactory.CreateScheduledTaskTimer(
                                new RegularSchedulingPolicy(PreferencesSaveInterval))),
                        mobileV31GenericNotificationPreferencesWriter,
                        writableCustomPreferencesEnvironment,
                        new GenericNotificationPreferencesPackageConverter(),
                        new MaxLimitAsyncOperationBuffer(),
                        "generic notification");

            // The loader and saver are built before this check, so both model kinds read and write
            // the same storage; only the model type differs.
            if (!supportedModalities.HasFlag(SupportedModalities.InstantMessaging))
            {
                // The simple model receives only the loader and saver, so groups and filter
                // settings play no part without instant messaging.
                return new SimpleMobileNotificationPreferencesModel(
                    genericNotificationPreferencesPackageLoader,
                    genericNotificationPreferencesPackageSaver,
                    "simple mobile notification");
            }

            // The generic model also uses the groups and filter settings collections, which the
            // instant messaging path needs for its notifiable policies.
            return new GenericNotificationPreferencesModel(
                groupsModel,
                filterSettingsModelCollection,
                genericNotificationPreferencesPackageLoader,
                genericNotificationPreferencesPackageSaver);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Maps the device family to the storage key used by the writer; for example an
        /// AbstractAppleDeviceIdentifier subtype yields "mlm.notifications.v31.apple". Type checks
        /// run in order Android, Apple, generic.
        /// </summary>
        private static string GetPreferencesKey(IDeviceIdentifier deviceIdentifier)
        {
            if (deviceIdentifier is AbstractAndroidDeviceIdentifier)
            {
                return "mlm.notifications.v31.android";
            }

            if (deviceIdentifier is AbstractAppleDeviceIdentifier)
            {
                return "mlm.notifications.v31.apple";
            }

            if (deviceIdentifier is GenericDeviceIdentifier)
            {
                return "mlm.notifications.v31.generic";
            }

            // Any identifier outside the three families is rejected rather than given a default
            // key.
            throw new ArgumentException(
                string.Format("Cannot get preferences key of unknown device '{0}'.", deviceIdentifier));
        }

        /// <summary>
        /// Returns a reader producing a V31 package for the device family; Android and generic
        /// devices read the V31 key directly, while Apple devices get a composed reader that can
        /// start from older formats.
        /// </summary>
        private IReader<IReadableCustomPreferencesEnvironment, V31GenericNotificationPreferencesPackage> GetReader(
            IDeviceIdentifier deviceIdentifier)
        {
            AssertionHelper.NotNull(deviceIdentifier, "deviceIdentifier");

            if (deviceIdentifier is AbstractAndroidDeviceIdentifier)
            {
                return new V31GenericNotificationPreferencesReader(
                    this.repositoryTranslator,
                    "mlm.notifications.v31.android");
            }

            if (deviceIdentifier is AbstractAppleDeviceIdentifier)
            {
                // First stage of the Apple chain: reads the v2.5 package format.
                V25AppleNotificationPreferencesReader mobileV25AppleNotificationPreferencesReader =
                    new V25AppleNotificationPreferencesReader(
                        this.repositoryTranslator);
               
                V210AppleNotificationPreferencesReader mobileV210AppleNotificationPreferencesReader =
                    new V210AppleNotificationPreferencesReader(
                        this.repositoryTranslator);

                // Converts a v2.5 Apple package into the v2.10 format, used by the first
                // upgradable reader.
                V210AppleNotificationPreferencesUpgrader mobileV210AppleNotificationPreferencesUpgrader =
                    new V210AppleNotificationPreferencesUpgrader();

                // Combines the v2.5 reader, v2.10 reader and upgrader into one reader whose result
                // type is the v2.10 package; this composed reader then serves as the older-format
                // source of the next stage.
                UpgradableReader
                    <IReadableCustomPreferencesEnvironment,
                        V25AppleNotificationPreferencesPackage,
                        V210AppleNotificationPreferencesPackage> mobileV25To210AppleNotificationPreferencesReader =
                            UpgradableReaderFactory
                                .GetUpgradableReader
                            <IReadableCustomPreferencesEnvironment, V25AppleNotificationPreferencesPackage,
                                V210AppleNotificationPreferencesPackage>(
                        "Upgrade apple notification preferences v2.5 -> v2.10",
                        mobileV25AppleNotificationPreferencesReader,
                        mobileV210AppleNotificationPreferencesReader,
                        mobileV210AppleNotificationPreferencesUpgrader);

                // Reads the v3.1 package under the Apple key, the same key GetPreferencesKey gives
                // the Apple writer.
                V31GenericNotificationPreferencesReader mobileV31AppleNotificationPreferencesReader =
                    new V31GenericNotificationPreferencesReader(
                        this.repositoryTranslator,
                        "mlm.notifications.v31.apple");
               
                // Converts a v2.10 Apple package into the generic V31 package, used by the outer
                // upgradable reader.
                V31AppleNotificationPreferencesUpgrader mobileV31AppleNotificationPreferencesUpgrader =
                    new V31AppleNotificationPreferencesUpgrader();

                // Outer stage: pairs the v2.5-to-v2.10 reader with the v3.1 reader and upgrader,
                // so the returned reader yields a V31GenericNotificationPreferencesPackage like
                // the Android and generic branches.
                return UpgradableReaderFactory.GetUpgradableReader<IReadableCustomPreferencesEnvironment,
                    V210AppleNotificationPreferencesPackage,
                    V31GenericNotificationPreferencesPackage>(
                    "Upgrade apple notification preferences v2.10 -> v3.1",
                    mobileV25To210AppleNotificationPreferencesReader,
                    mobileV31AppleNotificationPreferencesReader,
                    mobileV31AppleNotificationPreferencesUpgrader);
            }

            if (deviceIdentifier is GenericDeviceIdentifier)
            {
                return new V31GenericNotificationPreferencesReader(
                    this.repositoryTranslator,
                    "mlm.notifications.v31.generic");
            }

            // Same rejection as GetPreferencesKey, so an unknown device type fails when the loader
            // is being built.
            throw new ArgumentException(
                string.Format("Cannot get preferences key of unknown device '{0}'.", deviceIdentifier));
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// Maps each concrete mobile device type to its policy, all built on the same session
        /// model; phones and tablets of a family share one policy type.
        /// </summary>
        private sealed class NotificationPreferencesPolicyMobileDeviceIdentifierVisitor
            : IMobileDeviceIdentifierVisitor<INotificationPreferencesPolicy>
        {
            #region Fields

            private readonly ISessionModel sessionModel;

            #endregion

            #region Constructors

            public NotificationPreferencesPolicyMobileDeviceIdentifierVisitor(
                ISessionModel sessionModel)
            {
                AssertionHelper.NotNull(sessionModel, "sessionModel");

                this.sessionModel = sessionModel;
            }

            #endregion

            #region Public Methods

            public INotificationPreferencesPolicy Visit(
                AndroidPhoneDeviceIdentifier androidPhoneDeviceIdentifier)
            {
                AssertionHelper.NotNull(androidPhoneDeviceIdentifier, "androidPhoneDeviceIdentifier");

                // Android phones and tablets both get the Android policy.
                return new AndroidNotificationPreferencesPolicy(
                    this.sessionModel);
            }

            public INotificationPreferencesPolicy Visit(
                AndroidTabletDeviceIdentifier androidTabletDeviceIdentifier)
            {
                AssertionHelper.NotNull(androidTabletDeviceIdentifier, "androidTabletDeviceIdentifier");

                return new AndroidNotificationPreferencesPolicy(
                    this.sessionModel);
            }

            public INotificationPreferencesPolicy Visit(
                ApplePhoneDeviceIdentifier applePhoneDeviceIdentifier)
            {
                AssertionHelper.NotNull(applePhoneDeviceIdentifier, "applePhoneDeviceIdentifier");

                // Apple phones and tablets both get the Apple policy.
                return new AppleNotificationPreferencesPolicy(
                    this.sessionModel);
            }

            public INotificationPreferencesPolicy Visit(
                AppleTabletDeviceIdentifier appleTabletDeviceIdentifier)
            {
                AssertionHelper.NotNull(appleTabletDeviceIdentifier, "appleTabletDeviceIdentifier");

                return new AppleNotificationPreferencesPolicy(
                    this.sessionModel);
            }

            public INotificationPreferencesPolicy Visit(
                GenericDeviceIdentifier genericDeviceIdentifier)
            {
                AssertionHelper.NotNull(genericDeviceIdentifier, "genericDeviceIdentifier");

                // Generic devices get the generic policy, which reads the session's notification
                // preferences when building unread count metadata.
                return new GenericNotificationPreferencesPolicy(
                    this.sessionModel);
            }

            #endregion
        }

        #endregion
    }
}
