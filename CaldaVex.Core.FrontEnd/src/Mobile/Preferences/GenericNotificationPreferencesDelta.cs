/*
 * Records which generic notification preferences have changed since the last Flush: a flag for the
 * global mode and a set of chat IDs for custom modes, both set by handlers on the model's change
 * events. Flush reads the current value of each dirty item from the model, returns them as updates
 * and clears the dirty state, while both Revert overloads mark items dirty again so a later Flush
 * resends them. Each dirty-state change raises DeltaChanged with empty args, and Dispose
 * unsubscribes from the model.
 */
using System;
using System.Collections.Generic;

using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Mobile.Protocol.Model.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Delta.NotificationPreferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
	/// <summary>
	/// A model for use by connectors that need a simple, single handled, event based model of the notification preferences delta.
	/// The event produces no args and merely signals that a change has occurred.
	/// </summary>
	internal sealed class GenericNotificationPreferencesDelta : INotificationPreferencesDelta
	{
		private readonly IGenericNotificationPreferencesModel genericNotificationPreferencesModel;
		/// <summary>
		/// A set, so several changes to one chat between flushes yield a single update.
		/// </summary>
		private readonly HashSet<string> nonFlushedCustomNotificationPreferences;
		private bool isGlobalNotificationPreferencesStateDirty;

		public GenericNotificationPreferencesDelta(IGenericNotificationPreferencesModel genericNotificationPreferencesModel)
		{
			AssertionHelper.NotNull(genericNotificationPreferencesModel, nameof(genericNotificationPreferencesModel));

			isGlobalNotificationPreferencesStateDirty = false;
			nonFlushedCustomNotificationPreferences = new HashSet<string>();

			this.genericNotificationPreferencesModel = genericNotificationPreferencesModel;
			// The model holds references to these handlers until Dispose removes them.
			this.genericNotificationPreferencesModel.GlobalNotificationModeChanged += HandleGlobalNotificationModeChanged;
			this.genericNotificationPreferencesModel.CustomNotificationModeChanged += HandleCustomNotificationModeChanged;
		}

		/// <inheritdoc/>
		public event EventHandler<EventArgs> DeltaChanged;

		/// <inheritdoc />
		public void Dispose()
		{
			genericNotificationPreferencesModel.GlobalNotificationModeChanged -= HandleGlobalNotificationModeChanged;
			genericNotificationPreferencesModel.CustomNotificationModeChanged -= HandleCustomNotificationModeChanged;
		}

		/// <inheritdoc />
		public void Revert()
		{
			Logger.Verbose("Reverting generic notification preferences delta by syncing with notification preferences model.");

			// Reset to the current committed state.
			nonFlushedCustomNotificationPreferences.Clear();

			// The global mode is marked dirty unconditionally and the set is rebuilt from the
			// model's custom-mode chats, so a chat that lost its custom mode drops out while every
			// current one is resent.
			isGlobalNotificationPreferencesStateDirty = true;

			foreach (string dirtyChatId in genericNotificationPreferencesModel.GetCustomNotificationModeChatIds())
			{
				nonFlushedCustomNotificationPreferences.Add(dirtyChatId);
			}

			EventUtilities.SafeRaise(this, ref DeltaChanged, EventArgs.Empty);
		}

		/// <inheritdoc />
		public void Revert(IEnumerable<INotificationPreferencesUpdate> notificationUpdates)
		{
			Logger.Verbose("Reverting generic notification preferences delta by syncing with a collection of notification updates.");

			// The given updates become dirty again, beside the chats changed since the Flush that
			// produced them. The global flag is set if any update is global and is never cleared here.
			foreach (INotificationPreferencesUpdate update in notificationUpdates)
			{
				// Update types other than the two generic ones are ignored.
				if (update is GenericGlobalNotificationPreferencesUpdate)
				{
					this.isGlobalNotificationPreferencesStateDirty = true;
				}
				if (update is GenericCustomNotificationPreferencesUpdate customMode)
				{
					this.nonFlushedCustomNotificationPreferences.Add(customMode.ChatId);
				}
			}

			EventUtilities.SafeRaise(this, ref DeltaChanged, EventArgs.Empty);
		}

		/// <inheritdoc />
		public IEnumerable<INotificationPreferencesUpdate> Flush()
		{
			Logger.Verbose("Flushing generic notification preferences delta.");

			List<INotificationPreferencesUpdate> notificationsPreferencesDelta = new List<INotificationPreferencesUpdate>();
			// The update carries the model's mode at flush time, not at change time, so
			// intermediate values are never sent.
			if (isGlobalNotificationPreferencesStateDirty)
			{
				GenericGlobalNotificationMode globalNotificationMode = this.genericNotificationPreferencesModel.GetGlobalNotificationMode();
				notificationsPreferencesDelta.Add(new GenericGlobalNotificationPreferencesUpdate(globalNotificationMode));
				this.isGlobalNotificationPreferencesStateDirty = false;
			}
			if (nonFlushedCustomNotificationPreferences.Count > 0)
			{
				// Custom updates follow the global one, in HashSet enumeration order, which is
				// unspecified.
				foreach (string chatId in this.nonFlushedCustomNotificationPreferences)
				{
					GenericCustomNotificationMode customNotificationMode = genericNotificationPreferencesModel.GetCustomNotificationMode(chatId);
					notificationsPreferencesDelta.Add(new GenericCustomNotificationPreferencesUpdate(chatId, customNotificationMode));
				}
				this.nonFlushedCustomNotificationPreferences.Clear();
			}

			// Returns null, not an empty list, when nothing is dirty; Flush itself raises no
			// DeltaChanged.
			return notificationsPreferencesDelta.Count > 0 ? notificationsPreferencesDelta : null;
		}

		private void HandleGlobalNotificationModeChanged(object sender, EventArgs args)
		{
			// DeltaChanged fires on every model event, even if the flag was already set.
			this.isGlobalNotificationPreferencesStateDirty = true;

			EventUtilities.SafeRaise(this, ref DeltaChanged, EventArgs.Empty);
		}

		private void HandleCustomNotificationModeChanged(object sender, GenericCustomNotificationModeChangedEventArgs args)
		{
			string chatId = args.ChatId;
			AssertionHelper.NotNullOrEmpty(chatId, nameof(chatId));

			this.nonFlushedCustomNotificationPreferences.Add(chatId);

			EventUtilities.SafeRaise(this, ref DeltaChanged, EventArgs.Empty);
		}
	}

}
