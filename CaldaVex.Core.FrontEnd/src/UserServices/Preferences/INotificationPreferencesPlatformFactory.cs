/*
 * Builds the notification preference pieces for one device: the policy, the initialization
 * response generator, the command manager and the preferences model. The model is built from the
 * group, user, multiparty chat and filter settings collections together with readable and writable
 * preferences environments. The command manager takes that model, so a caller must build the model
 * first.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;
using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Modality;
using SupportedModalities = CaldaVex.Core.Collaboration.Connectors.SupportedModalities;

namespace CaldaVex.Core.FrontEnd.UserServices.Preferences
{
    internal interface INotificationPreferencesPlatformFactory
    {
        INotificationPreferencesPolicy GetNotificationPreferencesPolicy(IDeviceIdentifier deviceIdentifier, ISessionModel sessionModel);

        IInitializationResponsePreferencesGenerator GetInitializationResponsePreferencesGenerator(IDeviceIdentifier deviceIdentifier, ISessionModel sessionModel);

        ICommandManager GetCommandManager(IDeviceIdentifier deviceIdentifier, IPreferencesModel notificationPreferencesModel);

        /// <summary>
        /// Because of the alias at the top of the file, supportedModalities is the
        /// Collaboration.Connectors type, not the Protocol.Model.Modality enum with the same name.
        /// </summary>
        IPreferencesModel GetNotificationPreferencesModel(IDeviceIdentifier deviceIdentifier, IGroupModelCollection groupsModel, IUserModelCollection usersModel, IMultipartyChatModelCollection multipartyChatModelCollection, IFilterSettingsModelCollection filterSettingsModelCollection, IReadableCustomPreferencesEnvironment readableCustomPreferencesEnvironment, IWritableCustomPreferencesEnvironment writableCustomPreferencesEnvironment, IScheduledTaskTimerFactory scheduledTaskTimerFactory, SupportedModalities supportedModalities);
    }
}
