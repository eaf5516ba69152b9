/*
 * Tracks which web notification preferences changed since the last flush, so that only those are
 * sent as updates. The constructor subscribes to the model's global and per-chat change events,
 * and Dispose unsubscribes. Each global change sets a dirty flag and each per-chat change adds the
 * chat id to a pending set; both then raise DeltaChanged. Flush reads the current values from the
 * model for everything pending, turns them into protocol updates and clears the pending state. The
 * Revert overloads mark items pending again.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Delta.NotificationPreferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;
using CaldaVex.Core.FrontEnd.Web.Protocol.Preferences;

namespace CaldaVex.Core.FrontEnd.Web.Preferences {
    internal sealed class WebNotificationPreferencesDelta : INotificationPreferencesDelta {
        /// <summary>
        /// A set, so several changes to one chat before a flush yield a single update for it.
        /// </summary>
        private readonly HashSet<string> nonFlushedCustomNotificationPreferences;

        private readonly IWebNotificationPreferencesModel notificationPreferencesModel;

        private bool isGlobalNotificationPreferencesStateDirty;

        public WebNotificationPreferencesDelta(IWebNotificationPreferencesModel notificationPreferencesModel) {
            AssertionHelper.NotNull(notificationPreferencesModel, "notificationPreferencesModel");
            this.notificationPreferencesModel = notificationPreferencesModel;
            isGlobalNotificationPreferencesStateDirty = false;
            nonFlushedCustomNotificationPreferences = new HashSet<string>();
            this.notificationPreferencesModel.GlobalPreferenceChanged += HandleGlobalNotificationPreferencesChanged;
            this.notificationPreferencesModel.CustomPreferenceChanged += HandleCustomNotificationPreferencesChanged;
        }

        public event EventHandler<EventArgs> DeltaChanged;

        /// <summary>
        /// The model's events reference this delta's handlers until these lines detach them.
        /// </summary>
        public void Dispose() {
            notificationPreferencesModel.GlobalPreferenceChanged -= HandleGlobalNotificationPreferencesChanged;
            notificationPreferencesModel.CustomPreferenceChanged -= HandleCustomNotificationPreferencesChanged;
        }

        /// <summary>
        /// A full resync: the pending set is rebuilt from every chat id the model holds and the
        /// global flag is set, so the next Flush resends all preferences.
        /// </summary>
        public void Revert() {
            Logger.Verbose("Reverting notification preferences delta by syncing with notification preferences model.");
            nonFlushedCustomNotificationPreferences.Clear();
            isGlobalNotificationPreferencesStateDirty = true;
            var customNotificationPreferencesChatIds = notificationPreferencesModel.GetCustomNotificationPreferencesChatIds();
            foreach (var customNotificationPreferencesChatId in customNotificationPreferencesChatIds) {
                nonFlushedCustomNotificationPreferences.Add(customNotificationPreferencesChatId);
            }

            EventUtilities.SafeRaise(this, ref DeltaChanged, EventArgs.Empty);
        }

        /// <summary>
        /// Adds updates that were flushed but not applied back to the pending state, so they are
        /// sent again. The global flag is only ever set here, never cleared, so a pending global
        /// change survives.
        /// </summary>
        public void Revert(IEnumerable<INotificationPreferencesUpdate> notificationUpdates) {
            Logger.Verbose("Reverting notification preferences delta by syncing with a collection of notification updates.");
            // Chat ids changed since the flush stay pending; a global update in the list only sets
            // the flag.
            foreach (var notificationUpdate in notificationUpdates) {
                // An update that is neither a global nor a custom web update changes nothing, but
                // DeltaChanged is still raised after the loop.
                if (notificationUpdate is WebGlobalNotificationPreferencesUpdate) {
                    isGlobalNotificationPreferencesStateDirty = true;
                }

                var updateNotificationPreferences = notificationUpdate as AbstractWebCustomNotificationPreferencesUpdate;
                if (updateNotificationPreferences != null) {
                    nonFlushedCustomNotificationPreferences.Add(updateNotificationPreferences.ChatId);
                }
            }

            EventUtilities.SafeRaise(this, ref DeltaChanged, EventArgs.Empty);
        }

        /// <summary>
        /// Returns null, not an empty list, when nothing is pending. The global update comes first:
        /// with the global flag set and two chat ids pending, the result holds three updates, the
        /// global one first.
        /// </summary>
        public IEnumerable<INotificationPreferencesUpdate> Flush() {
            var result = new List<INotificationPreferencesUpdate>();
            Logger.Verbose("Flushing notification preferences delta.");
            if (isGlobalNotificationPreferencesStateDirty) {
                var update = GetGlobalNotificationPreferencesUpdate();
                result.Add(update);
                isGlobalNotificationPreferencesStateDirty = false;
            }

            if (nonFlushedCustomNotificationPreferences.Count > 0) {
                var notificationPreferencesUpdates = GetCustomNotificationPreferencesUpdate();
                result.AddRange(notificationPreferencesUpdates);
            }

            return result.Count > 0 ? result : null;
        }

        /// <summary>
        /// Values are read from the model at flush time, so several global changes between flushes
        /// collapse into the latest options.
        /// </summary>
        private INotificationPreferencesUpdate GetGlobalNotificationPreferencesUpdate() {
            var toastNotificationOptions = WebNotificationPreferencesDeltaUtilities.ConvertGlobalNotificationOptions(notificationPreferencesModel.GetGlobalToastNotificationOptions());
            var soundNotificationOptions = WebNotificationPreferencesDeltaUtilities.ConvertGlobalNotificationOptions(notificationPreferencesModel.GetGlobalSoundNotificationOptions());
            return new WebGlobalNotificationPreferencesUpdate(toastNotificationOptions, soundNotificationOptions);
        }

        private IEnumerable<INotificationPreferencesUpdate> GetCustomNotificationPreferencesUpdate() {
            var result = new List<INotificationPreferencesUpdate>();
            // Each pending id is looked up in the model now. A result of neither type, including
            // null, produces no update, and its id is still dropped by the Clear below.
            foreach (var nonFlushedCustomNotificationPreference in nonFlushedCustomNotificationPreferences) {
                var modelPreference = notificationPreferencesModel.GetCustomNotificationPreference(nonFlushedCustomNotificationPreference);
                var groupPreference = modelPreference as WebCustomGroupNotificationPreference;
                if (groupPreference != null) {
                    var toastNotificationOptions = WebNotificationPreferencesDeltaUtilities.ConvertCustomGroupNotificationOptions(groupPreference.ToastNotificationOptions);
                    var soundNotificationOptions = WebNotificationPreferencesDeltaUtilities.ConvertCustomGroupNotificationOptions(groupPreference.SoundNotificationOptions);
                    result.Add(new WebCustomGroupNotificationPreferencesUpdate(groupPreference.ChatId, groupPreference.IsEnabled, toastNotificationOptions, soundNotificationOptions));
                }

                var privatePreference = modelPreference as WebCustomPrivateNotificationPreference;
                if (privatePreference != null) {
                    var toastNotificationOptions = WebNotificationPreferencesDeltaUtilities.ConvertCustomPrivateNotificationOptions(privatePreference.ToastNotificationOptions);
                    var soundNotificationOptions = WebNotificationPreferencesDeltaUtilities.ConvertCustomPrivateNotificationOptions(privatePreference.SoundNotificationOptions);
                    result.Add(new WebCustomPrivateNotificationPreferencesUpdate(privatePreference.ChatId, privatePreference.IsEnabled, toastNotificationOptions, soundNotificationOptions));
                }
            }

            // Clearing after the loop, not inside it, avoids modifying the set while it is being
            // enumerated, which would throw.
            nonFlushedCustomNotificationPreferences.Clear();
            return result;
        }

        private void HandleGlobalNotificationPreferencesChanged(object sender, EventArgs args) {
            isGlobalNotificationPreferencesStateDirty = true;
            EventUtilities.SafeRaise(this, ref DeltaChanged, EventArgs.Empty);
        }

        private void HandleCustomNotificationPreferencesChanged(object sender, WebCustomNotificationPreferenceChangedEventArgs args) {
            var chatId = args.ChatId;
            // Null or empty ids are rejected before they reach the set, so they never produce an
            // update.
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");
            nonFlushedCustomNotificationPreferences.Add(chatId);

            EventUtilities.SafeRaise(this, ref DeltaChanged, EventArgs.Empty);
        }
    }
}
