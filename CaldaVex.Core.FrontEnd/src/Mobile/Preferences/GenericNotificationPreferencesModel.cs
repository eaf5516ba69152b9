using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Mobile.Protocol.Model.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;
using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
    /// <summary>
    /// The notification preferences of a generic mobile device: a global mode and, for the Custom
    /// global mode, a mode per chat. Every change raises its event and schedules saving the whole
    /// package. The global mode decides which messages notify: all, those of the live stream or
    /// mentioning the user, or per chat as set.
    /// </summary>
    internal sealed class GenericNotificationPreferencesModel : AbstractPreferencesModel<GenericNotificationPreferencesPackage>, IGenericNotificationPreferencesModel
    {
        private readonly IGroupModelCollection groupsModel;
        private readonly IFilterSettingsModelCollection filterSettingsModelCollection;
        private readonly IDictionary<string, GenericCustomNotificationMode> customNotificationModes = new Dictionary<string, GenericCustomNotificationMode>(StringComparer.OrdinalIgnoreCase);
        private GenericGlobalNotificationMode globalNotificationMode = GenericGlobalNotificationMode.LiveStream;

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericNotificationPreferencesModel"/> class.
        /// </summary>
        /// <param name="groupsModel">The groups of the session.</param>
        /// <param name="filterSettingsModelCollection">The filters, whose well-known types decide live stream and mention notifications.</param>
        /// <param name="preferencesPackageLoader">Loads the stored preferences.</param>
        /// <param name="preferencesPackageSaver">Saves the preferences.</param>
        public GenericNotificationPreferencesModel(
            IGroupModelCollection groupsModel,
            IFilterSettingsModelCollection filterSettingsModelCollection,
            IPreferencesPackageLoader<GenericNotificationPreferencesPackage> preferencesPackageLoader,
            IPreferencesSaver<GenericNotificationPreferencesPackage> preferencesPackageSaver)
            : base(preferencesPackageLoader, preferencesPackageSaver, "generic notification")
        {
            AssertionHelper.NotNull(groupsModel, "groupsModel");
            AssertionHelper.NotNull(filterSettingsModelCollection, "filterSettingsModelCollection");

            this.groupsModel = groupsModel;
            this.filterSettingsModelCollection = filterSettingsModelCollection;
        }

        /// <inheritdoc />
        public event EventHandler<EventArgs> GlobalNotificationModeChanged;

        /// <inheritdoc />
        public event EventHandler<GenericCustomNotificationModeChangedEventArgs> CustomNotificationModeChanged;

        /// <summary>
        /// Gets the mode of a chat that has none of its own: alerts only.
        /// </summary>
        public GenericCustomNotificationMode DefaultCustomNotificationMode => GenericCustomNotificationMode.Alerts;

        /// <inheritdoc />
        public void SetGlobalNotificationMode(GenericGlobalNotificationMode notificationMode)
        {
            AssertInitialized("set the global notification mode");

            if (this.globalNotificationMode == notificationMode)
            {
                return;
            }

            this.globalNotificationMode = notificationMode;
            this.SafeRaise(ref this.GlobalNotificationModeChanged, EventArgs.Empty);
            this.SavePreferences();
        }

        /// <inheritdoc />
        public GenericGlobalNotificationMode GetGlobalNotificationMode()
        {
            return this.globalNotificationMode;
        }

        /// <inheritdoc />
        public void SetCustomNotificationMode(string chatId, GenericCustomNotificationMode customNotificationMode)
        {
            AssertionHelper.NotNull(chatId, "chatId");
            AssertInitialized("set a custom notification mode");

            if (this.customNotificationModes.TryGetValue(chatId, out var currentMode) && currentMode == customNotificationMode)
            {
                return;
            }

            this.customNotificationModes[chatId] = customNotificationMode;
            this.SafeRaise(ref this.CustomNotificationModeChanged, new GenericCustomNotificationModeChangedEventArgs(chatId));
            this.SavePreferences();
        }

        /// <inheritdoc />
        public GenericCustomNotificationMode GetCustomNotificationMode(string chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");

            return this.customNotificationModes.TryGetValue(chatId, out var mode) ? mode : DefaultCustomNotificationMode;
        }

        /// <inheritdoc />
        public IEnumerable<string> GetCustomNotificationModeChatIds()
        {
            AssertInitialized("get all custom notification mode chat ids");

            return this.customNotificationModes.Keys.ToList();
        }

        /// <summary>
        /// Gets the policy that decides whether a message of the chat notifies, from the global
        /// mode and, in Custom mode, from the chat's own mode.
        /// </summary>
        public IGenericNotifiablePolicy GetNotifiablePolicy(string chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");

            switch (this.globalNotificationMode)
            {
                case GenericGlobalNotificationMode.All:
                    return new AllGenericNotifiablePolicy();
                case GenericGlobalNotificationMode.LiveStream:
                    return this.CreateWellKnownFilterPolicy(WellKnownFilterIdentifier.LiveStream);
                case GenericGlobalNotificationMode.MyMentions:
                    return this.CreateWellKnownFilterPolicy(WellKnownFilterIdentifier.MyMentions);
                case GenericGlobalNotificationMode.LiveStreamAndMyMentions:
                    return this.CreateWellKnownFilterPolicy(WellKnownFilterIdentifier.LiveStream, WellKnownFilterIdentifier.MyMentions);
                default:
                    return this.GetCustomNotifiablePolicy(this.GetCustomNotificationMode(chatId));
            }
        }

        /// <inheritdoc />
        protected override void InitializeFromPreferencesPackage(GenericNotificationPreferencesPackage preferencesPackage)
        {
            AssertionHelper.NotNull(preferencesPackage, "preferencesPackage");

            this.globalNotificationMode = preferencesPackage.GlobalNotificationMode;
            this.customNotificationModes.Clear();
            foreach (var chatPreference in preferencesPackage.ChatPreferences ?? Enumerable.Empty<GenericChatSpecificNotificationPreference>())
            {
                this.customNotificationModes[chatPreference.ChatId] = chatPreference.CustomNotificationMode;
            }

            Logger.Verbose("Initialized generic notification preferences with global mode '{0}' and '{1}' custom modes for '{2}' groups.", this.globalNotificationMode, this.customNotificationModes.Count, this.groupsModel.ModelIds.Count());
        }

        /// <inheritdoc />
        protected override void InitializeDefaults()
        {
            this.globalNotificationMode = GenericGlobalNotificationMode.LiveStream;
            this.customNotificationModes.Clear();
        }

        private IGenericNotifiablePolicy GetCustomNotifiablePolicy(GenericCustomNotificationMode customNotificationMode)
        {
            switch (customNotificationMode)
            {
                case GenericCustomNotificationMode.All:
                    return new AllGenericNotifiablePolicy();
                case GenericCustomNotificationMode.Alerts:
                    return new AlertsGenericNotifiablePolicy();
                case GenericCustomNotificationMode.MyMentions:
                    return this.CreateWellKnownFilterPolicy(WellKnownFilterIdentifier.MyMentions);
                case GenericCustomNotificationMode.AlertsAndMyMentions:
                    return new CompositeGenericNotifiablePolicy(new IGenericNotifiablePolicy[] { new AlertsGenericNotifiablePolicy(), this.CreateWellKnownFilterPolicy(WellKnownFilterIdentifier.MyMentions) });
                default:
                    return new NoneGenericNotifiablePolicy();
            }
        }

        private IGenericNotifiablePolicy CreateWellKnownFilterPolicy(params WellKnownFilterIdentifier[] wellKnownFilterIdentifiers)
        {
            return new WellKnownFilterBasedGenericNotifiablePolicy(wellKnownFilterIdentifiers, this.filterSettingsModelCollection);
        }

        private void SavePreferences()
        {
            var chatPreferences = this.customNotificationModes
                .Select(pair => new GenericChatSpecificNotificationPreference { ChatId = pair.Key, CustomNotificationMode = pair.Value })
                .ToList();
            SavePreferencesPackage(new GenericNotificationPreferencesPackage(this.globalNotificationMode, chatPreferences));
        }
    }
}
