using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Mobile.Protocol.Model.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
	/// <summary>
	/// Responsible for updating the client notification preferences based on set preferences client commands.
	/// </summary>
	internal sealed class GenericCommandManager : ICommandManager
	{
		private readonly IGenericNotificationPreferencesModel genericNotificationPreferencesModel;

		/// <summary>
		/// Constructor for creating the command manager
		/// </summary>
		/// <param name="genericNotificationPreferencesModel">The client model for updating the notification preferences</param>
		public GenericCommandManager(IGenericNotificationPreferencesModel genericNotificationPreferencesModel)
		{
			AssertionHelper.NotNull(genericNotificationPreferencesModel, nameof(genericNotificationPreferencesModel));

			this.genericNotificationPreferencesModel = genericNotificationPreferencesModel;
		}

		/// <summary>
		/// Updates the client notification preferences based on the type of the client preference command.
		/// </summary>
		/// <param name="setNotificationPreferenceCommand">The command updated from the server.</param>
		public void Update(ISetNotificationPreferenceCommand setNotificationPreferenceCommand)
		{
			AssertionHelper.NotNull(setNotificationPreferenceCommand, nameof(setNotificationPreferenceCommand));

			if (setNotificationPreferenceCommand is GenericSetGlobalNotificationModeCommand setGlobalNotificationModeCommand)
			{
				GenericGlobalNotificationMode mode = setGlobalNotificationModeCommand.GlobalNotificationMode;

				Logger.Verbose("Applying command '{0}' by setting global notification mode to '{1}'.", setGlobalNotificationModeCommand, mode);

				genericNotificationPreferencesModel.SetGlobalNotificationMode(mode);
			}
			else if (setNotificationPreferenceCommand is GenericSetCustomNotificationModeCommand setCustomNotificationModeCommand)
			{
				string chatId = setCustomNotificationModeCommand.ChatId;
				GenericCustomNotificationMode mode = setCustomNotificationModeCommand.CustomNotificationMode;

				Logger.Verbose("Applying command '{0}' by setting custom notification mode to '{1}' for chat '{2}'.", setCustomNotificationModeCommand, mode, chatId);

				// Changing the model raises its change events, which the notification preferences
				// delta picks up as dirty state.
				genericNotificationPreferencesModel.SetCustomNotificationMode(setCustomNotificationModeCommand.ChatId, setCustomNotificationModeCommand.CustomNotificationMode);
			}
			else
			{
				Logger.Error("Cannot process unrecognized notification preference command '{0}'.", setNotificationPreferenceCommand);
			}
		}
	}
}
