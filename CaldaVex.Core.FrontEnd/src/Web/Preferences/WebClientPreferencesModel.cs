/*
 * Holds the web client's preferences package and ties it to the loader and saver handed to the
 * base preferences model. The base class calls one of two overrides to fill the package:
 * InitializeFromPreferencesPackage with a loaded package, or InitializeDefaults with built-in
 * values. After that, callers replace the package through SetClientPreferencesPackage. It checks
 * the type and the initialized state, stores the new package, saves it and then raises
 * ClientPreferencesUpdated. Loading a package raises the same event, but filling defaults does
 * not. Each state change of the model is logged together with the current package.
 */
using System;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;
using CaldaVex.Core.FrontEnd.Web.Protocol.Preferences;

namespace CaldaVex.Core.FrontEnd.Web.Preferences {

    internal sealed class WebClientPreferencesModel : AbstractPreferencesModel<WebClientPreferencesPackage>, IClientPreferencesModel {

        public WebClientPreferencesModel(IPreferencesPackageLoader<WebClientPreferencesPackage> preferencesPackageLoader,
                                         IPreferencesSaver<WebClientPreferencesPackage> preferencesPackageSaver)
            : base(preferencesPackageLoader, preferencesPackageSaver, "web client preferences model") {
        }

        public event EventHandler<EventArgs> ClientPreferencesUpdated;

        public IClientPreferencesPackage ClientPreferencesPackage { get; private set; }

        public void SetClientPreferencesPackage(IClientPreferencesPackage clientPreferencesPackage) {
            // The type is asserted before the initialized state, so a package of another client
            // type is rejected in any state. This assertion is what makes the cast in the save
            // call below valid.
            AssertionHelper.OfType(clientPreferencesPackage, typeof(WebClientPreferencesPackage), "clientPreferencesPackage");
            AssertInitialized("set client preferences");
            // The old package is kept only so the log line can show both the old and the new
            // value.
            var previousPackage = ClientPreferencesPackage;
            ClientPreferencesPackage = clientPreferencesPackage;
            Logger.Info("Web client preferences package has been updated from '{0}' to '{1}'. The preferences package will be saved.", previousPackage, ClientPreferencesPackage);
            // The save runs before the event is raised, so listeners are notified only after the
            // save call has returned.
            SavePreferencesPackage((WebClientPreferencesPackage) clientPreferencesPackage);
            EventUtilities.SafeRaise(this, ref ClientPreferencesUpdated, EventArgs.Empty);
        }

        protected override void InitializeFromPreferencesPackage(WebClientPreferencesPackage preferencesPackage) {
            AssertionHelper.NotNull(preferencesPackage, "preferencesPackage");
            ClientPreferencesPackage = preferencesPackage;
            Logger.Info("Web client preferences package has been initialized as '{0}'.", ClientPreferencesPackage);
            // Raising the event here lets listeners pick up loaded values. InitializeDefaults
            // assigns the package without raising it.
            EventUtilities.SafeRaise(this, ref ClientPreferencesUpdated, EventArgs.Empty);
        }

        /// <summary>
        /// Contacts are ordered alphabetically and conversations by most recent message, marking as
        /// read is automatic, and unread conversations are grouped. Every boolean option starts
        /// off.
        /// </summary>
        protected override void InitializeDefaults() {
            ClientPreferencesPackage = new WebClientPreferencesPackage {
                                                                           ContactsOrderingMode = ContactsOrderingMode.Alphabetical,
                                                                           ConversationsOrderingMode = ConversationsOrderingMode.MostRecentMessage,
                                                                           DisableTitlebarNotifications = false,
                                                                           EnableUnreadMessageReminder = false,
                                                                           HideDayBreakHeaders = false,
                                                                           HideDockProfilePictures = false,
                                                                           HideEmojisFromEmoticons = false,
                                                                           HideMessageSeparators = false,
                                                                           HideOfflineContacts = false,
                                                                           HideUserColors = false,
                                                                           MarkingAsReadMode = MarkingAsReadMode.Automatic,
                                                                           MessageLayoutType = MessageLayoutType.TableLayout,
                                                                           MessageWhitespaceMode = MessageDisplayMode.ProfilePictures,
                                                                           PlaySoundNotificationsWhenFocused = false,
                                                                           PlaySoundNotificationsWhenSendingMessage = false,
                                                                           UnreadConversationsGroupingMode = UnreadConversationsGroupingMode.Grouped
                                                                       };
            Logger.Info("Web client preferences package has been initialized with default values '{0}'.", ClientPreferencesPackage);
        }

        protected override void OnStateChanged(object sender, Common.Concurrency.StateChangedEventArgs<PreferencesModelState> stateChangedEventArgs) {
            // The base handler runs first, so the log reflects the package after any work the base
            // does on the state change. The null-conditional covers the case where no package has
            // been set yet.
            base.OnStateChanged(sender, stateChangedEventArgs);
            Logger.Info("Web client preferences model state has changed from '{0}' to '{1}'. The client preferences package is '{2}'.", stateChangedEventArgs.PreviousState, stateChangedEventArgs.NewState, ClientPreferencesPackage?.ToString() ?? "<none>");
        }
    }
}
