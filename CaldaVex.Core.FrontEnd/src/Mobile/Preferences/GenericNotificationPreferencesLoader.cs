/*
 * Applies stored generic notification preferences to the session's notification preferences model.
 * LoadAsync first asks the injected reader whether the environment can be read. It then requires
 * the session model's notification preferences to be the generic kind, and only after both checks
 * does it read the package. The package's global mode and each per-chat mode pass through the two
 * static converters, which map the V31 enum values onto the model's enum values. Every early exit
 * is logged and returns without touching the model.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.V31;
using CaldaVex.Core.FrontEnd.Mobile.Protocol.Model.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
	internal sealed class GenericNotificationPreferencesLoader : INotificationPreferencesLoader
	{
		private readonly ISessionModel sessionModel;
		private readonly IReader<IReadableCustomPreferencesEnvironment, V31GenericNotificationPreferencesPackage> reader;

		public GenericNotificationPreferencesLoader(IReader<IReadableCustomPreferencesEnvironment, V31GenericNotificationPreferencesPackage> reader, ISessionModel sessionModel)
		{
			AssertionHelper.NotNull(reader, nameof(reader));
			AssertionHelper.NotNull(sessionModel, nameof(sessionModel));

			this.reader = reader;
			this.sessionModel = sessionModel;
		}

		public async Task LoadAsync(IReadableCustomPreferencesEnvironment environment)
		{
			AssertionHelper.NotNull(environment, nameof(environment));

			// Readability is checked before the model type, so the reader is queried even when the
			// model later turns out to be the wrong kind.
			var readableState = await this.reader.IsReadableAsync(environment).ConfigureAwait(false);
			if (!readableState.IsReadable)
			{
				Logger.Info(
					"Loading of Generic notification preferences has been abandoned as the reader '{0}' reported readability state '{1}'.",
					this.reader, readableState);
				return;
			}

			Logger.Verbose("Reading notification preferences from '{0}' with reader '{1}.", environment, this.reader);

			// The pattern match both tests the type and binds the typed model used for every later
			// write; any other implementation, or a null model, ends loading with a warning.
			if (!(this.sessionModel.NotificationPreferences is IGenericNotificationPreferencesModel genericNotificationPreferences))
			{
				Logger.Warn(
					"Could not read generic notification preferences as the session model notification preferences model is of incorrect type '{0}'.",
					this.sessionModel.NotificationPreferences);
				return;
			}

			try
			{
				// The model is written only after ReadAsync returns, so a DataReadException thrown
				// by the read leaves the model as it was.
				var packageResult = await this.reader.ReadAsync(environment).ConfigureAwait(false);
				var package = packageResult.Data;
				var globalNotificationMode = ConvertGlobalNotificationMode(package.GlobalNotificationMode);
				var chatPreferences = package.ChatPreferences;

				Logger.Verbose(
					"Handling successful reading of generic notification package with result '{0}' using reader '{1}' by configuring notification preferences model with global notification mode '{2}' and '{3}' custom preferences.",
					packageResult, this.reader, globalNotificationMode, chatPreferences.Count());

				genericNotificationPreferences.SetGlobalNotificationMode(globalNotificationMode);

				foreach (var chatPreference in chatPreferences)
				{
					genericNotificationPreferences.SetCustomNotificationMode(chatPreference.Id, ConvertCustomNotificationMode(chatPreference.CustomNotificationMode));
				}
			}
			catch (DataReadException<ReadPreferencesFailureReason> readException)
			{
				Logger.Error(
					"Could not read generic notification preferences as the reader '{0}' determined that it could read with state '{1}' but encountered an error during reading. See the exception for details.",
					readException,
					this.reader, readableState);
			}
		}

		private static GenericGlobalNotificationMode ConvertGlobalNotificationMode(V31GenericGlobalNotificationMode mode)
		{
			switch (mode)
			{
				case V31GenericGlobalNotificationMode.LiveStream:
					return GenericGlobalNotificationMode.LiveStream;
				case V31GenericGlobalNotificationMode.All:
					return GenericGlobalNotificationMode.All;
				case V31GenericGlobalNotificationMode.Custom:
					return GenericGlobalNotificationMode.Custom;
				case V31GenericGlobalNotificationMode.Mentions:
					return GenericGlobalNotificationMode.MyMentions;
				case V31GenericGlobalNotificationMode.LiveStreamAndMentions:
					return GenericGlobalNotificationMode.LiveStreamAndMyMentions;
				// A value with no named case here falls back to LiveStream instead of throwing.
				default:
					return GenericGlobalNotificationMode.LiveStream;
			}
		}

		private static GenericCustomNotificationMode ConvertCustomNotificationMode(V31GenericCustomNotificationMode mode)
		{
			switch (mode)
			{
				case V31GenericCustomNotificationMode.All:
					return GenericCustomNotificationMode.All;
				case V31GenericCustomNotificationMode.Alert:
					return GenericCustomNotificationMode.Alerts;
				case V31GenericCustomNotificationMode.None:
					return GenericCustomNotificationMode.None;
				// Several cases map to members with different names (Alert to Alerts, Mentions to
				// MyMentions, AlertsAndMentions to AlertsAndMyMentions), so the pairing is fixed
				// here case by case; unlisted values become None.
				case V31GenericCustomNotificationMode.Mentions:
					return GenericCustomNotificationMode.MyMentions;
				case V31GenericCustomNotificationMode.AlertsAndMentions:
					return GenericCustomNotificationMode.AlertsAndMyMentions;
				default:
					return GenericCustomNotificationMode.None;
			}
		}
	}
}
