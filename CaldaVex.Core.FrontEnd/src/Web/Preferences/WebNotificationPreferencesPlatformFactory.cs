/*
 * Creates the web versions of the notification-preference pieces: a preferences policy, an
 * initialization response generator, a command manager, and the preferences model. Building the
 * model also wires it to a loader that reads the V171 package format and a saver driven by a
 * buffered, regularly scheduled timer. The repository translator given to the constructor is
 * shared by that format's reader and writer. GetCommandManager expects a model of the web type,
 * such as the one GetNotificationPreferencesModel returns.
 */
using System;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;
using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.Web.Preferences.V171;

namespace CaldaVex.Core.FrontEnd.Web.Preferences
{
    /// <summary>
    ///     A factory for notification preferences using the web adapter.
    /// </summary>
    internal sealed class WebNotificationPreferencesPlatformFactory : INotificationPreferencesPlatformFactory
    {
        /// <summary>
        ///     The interval after which preferences are saved if there are multiple successive updates.
        /// </summary>
        private static readonly TimeSpan PreferencesSaveInterval = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Shared by the V171 reader built in GetReader and the V171 writer built for the saver.
        /// </summary>
        private readonly IRepositoryTranslator repositoryTranslator;

        /// <param name="repositoryTranslator">The repository translator.</param>
        public WebNotificationPreferencesPlatformFactory(IRepositoryTranslator repositoryTranslator)
        {
            AssertionHelper.NotNull(repositoryTranslator, "repositoryTranslator");

            this.repositoryTranslator = repositoryTranslator;
        }

        /// <summary>
        ///     Gets the notification preferences policy.
        /// </summary>
        /// <param name="deviceIdentifier">The device identifier.</param>
        /// <param name="sessionModel">The model of the session.</param>
        /// <returns>An instance of <see cref="INotificationPreferencesPolicy" />.</returns>
        public INotificationPreferencesPolicy GetNotificationPreferencesPolicy(IDeviceIdentifier deviceIdentifier,
            ISessionModel sessionModel)
        {
            AssertionHelper.NotNull(deviceIdentifier, "deviceIdentifier");
            AssertionHelper.NotNull(sessionModel, "sessionModel");

            // Only the session model reaches the policy.
            return new WebNotificationPreferencesPolicy(sessionModel);
        }

        public IInitializationResponsePreferencesGenerator GetInitializationResponsePreferencesGenerator(
            IDeviceIdentifier deviceIdentifier, ISessionModel sessionModel)
        {
            AssertionHelper.NotNull(deviceIdentifier, "deviceIdentifier");
            AssertionHelper.NotNull(sessionModel, "sessionModel");

            return new WebInitializationResponsePreferencesGenerator(sessionModel);
        }

        /// <summary>
        ///     Gets the command manager.
        /// </summary>
        /// <param name="deviceIdentifier">The device identifier.</param>
        /// <param name="notificationPreferencesModel">The model of notification preferences.</param>
        /// <returns>An instance of <see cref="ICommandManager" />.</returns>
        public ICommandManager GetCommandManager(IDeviceIdentifier deviceIdentifier,
            IPreferencesModel notificationPreferencesModel)
        {
            AssertionHelper.NotNull(deviceIdentifier, "deviceIdentifier");
            // Checks the type before casting. A preferences model built for another platform fails
            // this assertion instead of throwing an InvalidCastException at the cast below.
            AssertionHelper.OfType(notificationPreferencesModel, typeof(IWebNotificationPreferencesModel),
                "notificationPreferencesModel");

            return new WebCommandManager((IWebNotificationPreferencesModel)notificationPreferencesModel);
        }

        /// <summary>
        ///     Gets the preferences model.
        /// </summary>
        /// <param name="deviceIdentifier">The device identifier.</param>
        /// <param name="groupsModel">The model of groups.</param>
        /// <param name="usersModel">The model of users.</param>
        /// <param name="multipartyChatModelCollection">The model of multiparty chats.</param>
        /// <param name="filterSettingsModelCollection">The model of filters.</param>
        /// <param name="readableCustomPreferencesEnvironment">The readable custom preferences environment.</param>
        /// <param name="writableCustomPreferencesEnvironment">The writable custom preferences environment.</param>
        /// <param name="scheduledTaskTimerFactory">A factory of scheduled task timers.</param>
        /// <param name="supportedModalities">The service's supported modalities.</param>
        /// <returns>An instance of <see cref="IPreferencesModel" />.</returns>
        public IPreferencesModel GetNotificationPreferencesModel(IDeviceIdentifier deviceIdentifier,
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
            AssertionHelper.NotNull(usersModel, "usersModel");
            AssertionHelper.NotNull(multipartyChatModelCollection, "multipartyChatModelCollection");
            AssertionHelper.NotNull(filterSettingsModelCollection, "filterSettingsModelCollection");
            AssertionHelper.NotNull(readableCustomPreferencesEnvironment, "readableCustomPreferencesEnvironment");
            AssertionHelper.NotNull(writableCustomPreferencesEnvironment, "writableCustomPreferencesEnvironment");
            AssertionHelper.NotNull(scheduledTaskTimerFactory, "scheduledTaskTimerFactory");

            // The loader reads a V171 package through the reader and converts it to
            // WebNotificationPreferences, which the model then receives in
            // InitializeFromPreferencesPackage.
            var preferencesPackageLoader =
                new PreferencesPackageLoader<WebNotificationPreferences, V171WebNotificationPreferencesPackage>(
                    GetReader(),
                    readableCustomPreferencesEnvironment,
                    new WebNotificationPreferencesPackageConverter(),
                    "web notification");

            // The writer produces the same V171 package type that the loader reads, so a saved
            // package can be loaded back in the same format.
            var preferencesPackageWriter = new V171WebNotificationPreferencesWriter(repositoryTranslator);
            // The scheduled timer uses a regular policy at PreferencesSaveInterval. The buffered
            // timer wrapping it is what the saver receives, and every save the model requests goes
            // through this saver.
            var scheduledTaskTimer = scheduledTaskTimerFactory.CreateScheduledTaskTimer(new RegularSchedulingPolicy(PreferencesSaveInterval));
            var bufferedTaskTimer = scheduledTaskTimerFactory.CreateBufferedTaskTimer(scheduledTaskTimer);
            // The saver converts back the other way, from WebNotificationPreferences to the V171
            // package, using its own converter instance separate from the loader's.
            var preferencesPackageSaver =
                new PreferencesPackageSaver<WebNotificationPreferences, V171WebNotificationPreferencesPackage>(
                    bufferedTaskTimer,
                    preferencesPackageWriter, writableCustomPreferencesEnvironment,
                    new WebNotificationPreferencesPackageConverter(), new MaxLimitAsyncOperationBuffer(), "web notification");

            // supportedModalities is passed through unchanged. The model checks every global and
            // custom option against it, both when options are set and when they are loaded.
            return new WebNotificationPreferencesModel(groupsModel, usersModel, multipartyChatModelCollection, filterSettingsModelCollection,
                preferencesPackageLoader, preferencesPackageSaver, supportedModalities);
        }

        /// <summary>
        /// Each call creates a new V171 reader over the shared repositoryTranslator.
        /// </summary>
        private IReader<IReadableCustomPreferencesEnvironment, V171WebNotificationPreferencesPackage> GetReader()
        {
            return new V171WebNotificationPreferencesReader(repositoryTranslator);
        }
    }
}
