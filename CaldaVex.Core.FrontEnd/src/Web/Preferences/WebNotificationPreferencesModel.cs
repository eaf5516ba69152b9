/*
 * Keeps the web client's notification preferences. It holds one global toast option, one global
 * sound option, and any number of per-chat custom preferences, and turns them into the notifiable
 * policy to use for a given chat. The base class loads a stored package into this state through
 * InitializeFromPreferencesPackage. Each setter checks its input against the supported modalities,
 * updates the state, saves the full package through the base-class saver and then raises a change
 * event. The policy getters use a chat's enabled custom preference if it is a group or private one
 * and otherwise use the global options. They translate the chosen flags into a lazy sequence of
 * policies wrapped in a CompositeWebNotifiablePolicy. The public members, apart from the
 * constructor, call AssertInitialized before touching state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;
using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

namespace CaldaVex.Core.FrontEnd.Web.Preferences
{
    /// <summary>
    ///     An implementation of a model capable of holding state for web notification-related preferences.
    /// </summary>
    internal sealed class WebNotificationPreferencesModel : AbstractPreferencesModel<WebNotificationPreferences>,
        IWebNotificationPreferencesModel
    {
        /// <summary>
        ///     The toast preferences that are loaded by default.
        /// </summary>
        internal const WebGlobalNotificationOptions DefaultGlobalToastNotificationOptions =
            WebGlobalNotificationOptions.AllMessages;

        /// <summary>
        ///     The sound preferences that are loaded by default.
        /// </summary>
        internal const WebGlobalNotificationOptions DefaultGlobalSoundNotificationOptions =
            WebGlobalNotificationOptions.AllMessages;

        /// <summary>
        /// Both shared instances are handed out for every AllMessages or Alerts flag in every chat.
        /// The filter-based and instant-message policies are instead constructed anew each time a
        /// policy sequence is enumerated.
        /// </summary>
        private static readonly IWebNotifiablePolicy AllWebNotifiablePolicy = new AllWebNotifiablePolicy();
        private static readonly IWebNotifiablePolicy AlertsWebNotifiablePolicy = new AlertsWebNotifiablePolicy();
        private readonly IGroupModelCollection groupsModel;
        private readonly IFilterSettingsModelCollection filterSettingsModelCollection;
        private readonly IMultipartyChatModelCollection multipartyChatModelCollection;
        private readonly SupportedModalities supportedModalities;
        /// <summary>
        /// Keyed by chat ID using the case-insensitive comparer chosen in the constructor, so a
        /// later preference for the same ID replaces the earlier one. Every entry is written into
        /// each saved package.
        /// </summary>
        private readonly IDictionary<string, IWebCustomNotificationPreference> customNotificationPreferences;
        private readonly IUserModelCollection usersModel;

        /// <summary>
        /// Current global toast options: starts at the default, and is replaced on load or through
        /// SetGlobalToastNotificationOptions. It is consulted only when a chat has no enabled,
        /// recognised custom preference.
        /// </summary>
        private WebGlobalNotificationOptions globalToastNotifications;

        private WebGlobalNotificationOptions globalSoundNotifications;

        /// <param name="groupsModel">The model of groups.</param>
        /// <param name="usersModel">The model of users.</param>
        /// <param name="multipartyChatModelCollection">The model of multiparty chats.</param>
        /// <param name="filterSettingsModelCollection">The model of filters.</param>
        /// <param name="preferencesPackageLoader">The loader of stored preferences packages.</param>
        /// <param name="preferencesPackageSaver">The saver of stored preferences packages.</param>
        /// <param name="supportedModalities">The service's supported modalities.</param>
        public WebNotificationPreferencesModel(IGroupModelCollection groupsModel,
            IUserModelCollection usersModel,
            IMultipartyChatModelCollection multipartyChatModelCollection,
            IFilterSettingsModelCollection filterSettingsModelCollection,
            IPreferencesPackageLoader<WebNotificationPreferences> preferencesPackageLoader,
            IPreferencesSaver<WebNotificationPreferences> preferencesPackageSaver,
            SupportedModalities supportedModalities) :
            base(preferencesPackageLoader, preferencesPackageSaver, "web notification preferences model")
        {
            AssertionHelper.NotNull(groupsModel, "groupsModel");
            AssertionHelper.NotNull(usersModel, "usersModel");
            AssertionHelper.NotNull(multipartyChatModelCollection, "multipartyChatModelCollection");
            AssertionHelper.NotNull(filterSettingsModelCollection, "filterSettingsModelCollection");

            this.groupsModel = groupsModel;
            this.usersModel = usersModel;
            this.multipartyChatModelCollection = multipartyChatModelCollection;
            this.filterSettingsModelCollection = filterSettingsModelCollection;
            this.supportedModalities = supportedModalities;
            // OrdinalIgnoreCase makes "Chat1" and "chat1" the same key, both for lookups in the
            // getters and for overwrites in the setter and the loader.
            customNotificationPreferences = new Dictionary<string, IWebCustomNotificationPreference>(StringComparer.OrdinalIgnoreCase);
            // InitializeDefaults is empty, so these constructor values are the effective defaults
            // whenever InitializeFromPreferencesPackage does not replace them.
            globalSoundNotifications = DefaultGlobalSoundNotificationOptions;
            globalToastNotifications = DefaultGlobalToastNotificationOptions;
        }

        /// <summary>
        ///     Occurs the global preference has changed.
        /// </summary>
        public event EventHandler<EventArgs> GlobalPreferenceChanged;

        /// <summary>
        ///     Occurs when the custom notification preference has changed.
        /// </summary>
        public event EventHandler<WebCustomNotificationPreferenceChangedEventArgs> CustomPreferenceChanged;

        /// <summary>
        ///     Sets the custom notification preference.
        /// </summary>
        /// <param name="customNotificationPreference">The custom notification preference.</param>
        public void SetCustomNotificationPreference(IWebCustomNotificationPreference customNotificationPreference)
        {
            // The argument check runs before the initialization check, so a null argument is
            // reported even on an uninitialized model.
            AssertionHelper.NotNull(customNotificationPreference, "customNotificationPreference");
            AssertInitialized("set custom notifications preference");

            // These checks test the concrete classes. A preference of any other implementation
            // matches neither flag, passes both modality checks and ends at the warning below
            // without being stored.
            bool changedPreferenceisCustomGroupPreference = customNotificationPreference is WebCustomGroupNotificationPreference;
            bool changedPreferenceisCustomContactPreference = customNotificationPreference is WebCustomPrivateNotificationPreference;
            string chatId = customNotificationPreference.ChatId;

            // Group and private custom preferences both require InstantMessaging. Without it,
            // either kind throws here before any state is touched.
            if (!supportedModalities.HasFlag(SupportedModalities.InstantMessaging) && changedPreferenceisCustomGroupPreference)
            {
                throw new ArgumentException(
                    string.Format("Cannot set custom group notification for '{0}' when supported modalities are '{1}'.",
                        chatId, supportedModalities));
            }

            if (!supportedModalities.HasFlag(SupportedModalities.InstantMessaging) && changedPreferenceisCustomContactPreference)
            {
                throw new ArgumentException(
                    string.Format("Cannot set custom contact notification for '{0}' when supported modalities are '{1}'.",
                        chatId, supportedModalities));
            }

            // A group preference is stored only when groupsModel already knows the chat. An
            // existing entry for the same ID is overwritten rather than rejected.
            if (changedPreferenceisCustomGroupPreference && groupsModel.HasModel(chatId))
            {
                customNotificationPreferences[chatId] = customNotificationPreference;

                // The package is saved before the event is raised, so handlers that read the model
                // already see the new value and the saver has already been handed it.
                SavePreferencesPackage();
                EventUtilities.SafeRaise(this, ref CustomPreferenceChanged, new WebCustomNotificationPreferenceChangedEventArgs(chatId));
                return;
            }
            else if (changedPreferenceisCustomContactPreference && usersModel.UserExists(chatId))
            {
                // A private preference needs the chat ID to name a user known to usersModel; here
                // the chat ID doubles as the contact identifier.
                customNotificationPreferences[chatId] = customNotificationPreference;

                SavePreferencesPackage();
                EventUtilities.SafeRaise(this, ref CustomPreferenceChanged, new WebCustomNotificationPreferenceChangedEventArgs(chatId));
                return;
            }

            // Reached when the group or user is unknown, or when the type is unrecognised. Nothing
            // is stored, saved or raised, and the caller gets no exception, only this warning.
            Logger.Warn(
                "Cannot set custom preference '{0}' for chat ID '{1}' as the local user has not joined the corresponding group, or corresponding user is not known to local user.",
                customNotificationPreference, chatId);
        }

        /// <summary>
        ///     Determines whether the specified chat has a custom notification preference.
        /// </summary>
        /// <param name="chatId">The chat identifier.</param>
        /// <returns>
        ///     <c>true</c> if the specified chat has a custom notification; otherwise, <c>false</c>.
        /// </returns>
        public bool HasCustomNotificationPreference(string chatId)
        {
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");
            AssertInitialized("has custom notification preference");

            // The lookup is case-insensitive, and the check counts disabled preferences too. The
            // policy getters, by contrast, ignore a preference whose IsEnabled is false.
            return customNotificationPreferences.ContainsKey(chatId);
        }
        
        /// <summary>
        ///     Gets the custom notification preferences.
        /// </summary>
        /// <param name="chatId">The chat identifier.</param>
        /// <returns>The custom notification preferences.</returns>
        /// <exception cref="InvalidModelStateException">The chat with chat ID <paramref name="chatId" /> has no custom notification preferences.</exception>
        public IWebCustomNotificationPreference GetCustomNotificationPreference(string chatId)
        {
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");
            AssertInitialized("get custom notification preference");

            // A missing entry throws InvalidModelStateException instead of returning null, so
            // callers should check with HasCustomNotificationPreference first.
            if (customNotificationPreferences.ContainsKey(chatId))
            {
                return customNotificationPreferences[chatId];
            }

            throw new InvalidModelStateException(
                "Cannot get custom notification preference for chat '" + chatId +
                "' as there is no associated preference.");
        }

        /// <summary>
        ///     Gets the chat identifiers for chats with custom notification preferences.
        /// </summary>
        /// <returns>The chat identifiers for chats with custom notification preferences.</returns>
        public IEnumerable<string> GetCustomNotificationPreferencesChatIds()
        {
            AssertInitialized("get all custom notification chat ids");
            // Returns the dictionary's live Keys view, not a snapshot. If a set or a load changes
            // the dictionary while a caller is still enumerating it, the enumeration throws
            // InvalidOperationException.
            return customNotificationPreferences.Keys;
        }

        /// <summary>
        ///     Gets the composite notification preferences policy for sounds.
        /// </summary>
        /// <param name="chatId">The chat identifier.</param>
        /// <returns>An instance of <see cref="IWebNotifiablePolicy" />.</returns>
        public IWebNotifiablePolicy GetSoundNotifiablePolicy(string chatId)
        {
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");
            AssertInitialized("get sound notifiable policy");
            // The choice between the custom and the global options is made now. The returned
            // sequence is lazy, though, so the chosen flags become policy objects only when the
            // sequence is enumerated.
            return new CompositeWebNotifiablePolicy(GetSoundNotifiablePolicies(chatId));
        }

        /// <summary>
        ///     Gets the composite notification preferences policy for toasts.
        /// </summary>
        /// <param name="chatId">The chat identifier.</param>
        /// <returns>An instance of <see cref="IWebNotifiablePolicy" />.</returns>
        public IWebNotifiablePolicy GetToastNotifiablePolicy(string chatId)
        {
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");
            AssertInitialized("get sound notifiable policy");
            return new CompositeWebNotifiablePolicy(GetToastNotifiablePolicies(chatId));
        }

        /// <summary>
        ///     Gets the global toast notification options.
        /// </summary>
        /// <returns>The global toast notification options.</returns>
        public WebGlobalNotificationOptions GetGlobalToastNotificationOptions()
        {
            AssertInitialized("get global toast notification options");
            return globalToastNotifications;
        }

        /// <summary>
        ///     Gets the global sound notification options.
        /// </summary>
        /// <returns>The global sound notification options.</returns>
        public WebGlobalNotificationOptions GetGlobalSoundNotificationOptions()
        {
            AssertInitialized("get global sound notification mode");
            return globalSoundNotifications;
        }

        /// <summary>
        ///     Sets the global toast notification options.
        /// </summary>
        /// <param name="webGlobalNotificationOptions">The global toast notification options.</param>
        public void SetGlobalToastNotificationOptions(WebGlobalNotificationOptions webGlobalNotificationOptions)
        {
            AssertInitialized("set global toast notification mode");
            // When the value is unchanged the method returns before the compatibility check, so
            // nothing is validated, saved or raised. That holds even if the value would be
            // rejected by the check below.
            if (globalToastNotifications == webGlobalNotificationOptions)
            {
                Logger.Verbose("Skipping setting of global toast notifications mode as the new value {0} is equal to the current value.", webGlobalNotificationOptions);
                return;
            }

            // Throws ArgumentException when the options need a modality the service lacks, for
            // example Ims without Multiparty. The current value is then left untouched.
            if (!AreGlobalNotificationOptionsCompatibleWithModalities(webGlobalNotificationOptions))
            {
                throw new ArgumentException(
                    string.Format("Cannot set web's global toast notifications to '{0}' when supported modalities are '${1}'.",
                        webGlobalNotificationOptions, supportedModalities));
            }

            Logger.Verbose("Setting global toast notification options by updating current options {0} to new options {1}", globalToastNotifications, webGlobalNotificationOptions);

            // The order is assign, save, raise. The saved package therefore carries the new value,
            // and event handlers see the state they were notified about.
            globalToastNotifications = webGlobalNotificationOptions;
            SavePreferencesPackage();

            EventUtilities.SafeRaise(this, ref GlobalPreferenceChanged, EventArgs.Empty);
        }

        /// <summary>
        ///     Sets the global sound notification options.
        /// </summary>
        /// <param name="webGlobalNotificationOptions">The global sound notification options.</param>
        public void SetGlobalSoundNotificationOptions(WebGlobalNotificationOptions webGlobalNotificationOptions)
        {
            AssertInitialized("set global toast notification mode");
            // Mirrors the toast setter step for step, but works on globalSoundNotifications. Both
            // setters raise the same GlobalPreferenceChanged event, so handlers cannot tell from
            // it which option changed.
            if (globalSoundNotifications == webGlobalNotificationOptions)
            {
                Logger.Verbose("Skipping setting of global sound notifications mode as the new value {0} is equal to the current value.", webGlobalNotificationOptions);
                return;
            }
            if (!AreGlobalNotificationOptionsCompatibleWithModalities(webGlobalNotificationOptions))
            {
                throw new ArgumentException(
                    string.Format("Cannot set web's global sound notifications to '{0}' when supported modalities are '${1}'.",
                        webGlobalNotificationOptions, supportedModalities));
            }

            Logger.Verbose("Setting global sound notification options by updating current options {0} to new options {1}", globalSoundNotifications, webGlobalNotificationOptions);

            globalSoundNotifications = webGlobalNotificationOptions;
            SavePreferencesPackage();

            EventUtilities.SafeRaise(this, ref GlobalPreferenceChanged, EventArgs.Empty);
        }

        /// <summary>
        ///     Initializes state using the specified preferences package.
        /// </summary>
        /// <param name="preferencesPackage">The preferences package.</param>
        protected override void InitializeFromPreferencesPackage(WebNotificationPreferences preferencesPackage)
        {
            // Runs once the base class has a stored package. Unlike the setters, it neither saves
            // nor raises events.
            AssertionHelper.NotNull(preferencesPackage, "preferencesPackage");

            IEnumerable<IWebCustomNotificationPreference> loadedCustomNotificationOptions =
                preferencesPackage.CustomNotificationPreferences;
            WebGlobalNotificationOptions loadedGlobalSoundNotificationMode =
                preferencesPackage.GlobalSoundNotificationOptions;
            WebGlobalNotificationOptions loadedGlobalToastNotificationMode =
                preferencesPackage.GlobalToastNotificationOptions;

            // Count() enumerates the loaded sequence once for logging, and the foreach below
            // enumerates it again.
            Logger.Verbose(
                "Initializing web notification preferences with '{0}' chat-specific notification preferences, global sound notification options '{1}' and global toast notification options '{2}' from the loaded package.",
                loadedCustomNotificationOptions.Count(), loadedGlobalSoundNotificationMode,
                loadedGlobalToastNotificationMode);

            // Loaded entries are merged into the dictionary, which is not cleared first. Duplicate
            // chat IDs, compared case-insensitively, end with the last one read. They are not
            // checked against modalities or against known groups and users, as
            // SetCustomNotificationPreference does.
            foreach (IWebCustomNotificationPreference loadedPreference in loadedCustomNotificationOptions)
            {
                customNotificationPreferences[loadedPreference.ChatId] = loadedPreference;
            }

            // A stored value that the current modalities cannot support does not fail the load.
            // For example, Mentions saved while InstantMessaging was available, loaded when it is
            // not, is replaced by the default. The default itself is not passed through the check.
            if (!AreGlobalNotificationOptionsCompatibleWithModalities(loadedGlobalSoundNotificationMode))
            {
                Logger.Verbose(
                    "Failing back global sound notifications to default value '{0}' as the loaded value '{1}' is not compatible with supported modalities '{2}'.",
                    DefaultGlobalSoundNotificationOptions, loadedGlobalSoundNotificationMode, supportedModalities);
                loadedGlobalSoundNotificationMode = DefaultGlobalSoundNotificationOptions;
            }

            if (!AreGlobalNotificationOptionsCompatibleWithModalities(loadedGlobalToastNotificationMode))
            {
                Logger.Verbose(
                    "Failing back global toast notifications to default value '{0}' as the loaded value '{1}' is not compatible with supported modalities '{2}'.",
                    DefaultGlobalToastNotificationOptions, loadedGlobalToastNotificationMode, supportedModalities);
                loadedGlobalToastNotificationMode = DefaultGlobalToastNotificationOptions;
            }

            // Both globals are assigned only after both checks have run, so each ends up holding
            // either its loaded value or its default.
            globalSoundNotifications = loadedGlobalSoundNotificationMode;
            globalToastNotifications = loadedGlobalToastNotificationMode;
        }

        /// <summary>
        ///     Initializes default state.
        /// </summary>
        protected override void InitializeDefaults()
        {
        }

        /// <summary>
        /// AllMessages short-circuits: a value carrying both AllMessages and Alerts yields only the
        /// all-messages policy. Alerts alone yields the alerts policy. A value with neither flag
        /// yields an empty sequence. As an iterator, this runs only when the sequence is
        /// enumerated.
        /// </summary>
        private static IEnumerable<IWebNotifiablePolicy> GetPrivateNotifiablePolicies(WebCustomPrivateNotificationOptions notificationOptions)
        {
            if (notificationOptions.HasFlag(WebCustomPrivateNotificationOptions.AllMessages))
            {
                yield return AllWebNotifiablePolicy;
                yield break;
            }
            if (notificationOptions.HasFlag(WebCustomPrivateNotificationOptions.Alerts))
            {
                yield return AlertsWebNotifiablePolicy;
            }
        }

        /// <summary>
        /// There are two rules. Without InstantMessaging, any of LiveStream, Mentions or Ims is
        /// rejected. Without Multiparty, Ims is rejected. For example, with InstantMessaging but
        /// not Multiparty, Mentions passes and Ims fails. Options carrying none of the three flags
        /// always pass.
        /// </summary>
        private bool AreGlobalNotificationOptionsCompatibleWithModalities(
            WebGlobalNotificationOptions globalNotificationModel)
        {
            if (!supportedModalities.HasFlag(SupportedModalities.InstantMessaging))
            {
                if (globalNotificationModel.HasFlag(WebGlobalNotificationOptions.LiveStream) ||
                    globalNotificationModel.HasFlag(WebGlobalNotificationOptions.Mentions) ||
                    globalNotificationModel.HasFlag(WebGlobalNotificationOptions.Ims))
                {
                    return false;
                }
            }
            if (!supportedModalities.HasFlag(SupportedModalities.Multiparty) &&
                globalNotificationModel.HasFlag(WebGlobalNotificationOptions.Ims))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a package from every custom preference and both global options, so each change
        /// saves the model's full state rather than just the changed item. It then hands the
        /// package to the base class's overload of the same name.
        /// </summary>
        private void SavePreferencesPackage()
        {
            var notificationPreferences =
                new WebNotificationPreferences(customNotificationPreferences.Values, globalToastNotifications,
                    globalSoundNotifications);
            SavePreferencesPackage(notificationPreferences);
        }

        /// <summary>
        /// Selection order: an enabled group preference uses its sound group options; an enabled
        /// private preference uses its sound private options; anything else uses the global sound
        /// options. That covers a missing entry, a disabled one, or an unrecognised type, and only
        /// the unrecognised type logs a warning.
        /// </summary>
        private IEnumerable<IWebNotifiablePolicy> GetSoundNotifiablePolicies(string chatId)
        {
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");

            IWebCustomNotificationPreference customOptions;
            // When the key is absent, TryGetValue leaves customOptions null. That null is what
            // sends the lookup to the else branch.
            customNotificationPreferences.TryGetValue(chatId, out customOptions);

            if (customOptions != null && customOptions.IsEnabled)
            {
                var customGroupOptions = customOptions as WebCustomGroupNotificationPreference;
                if (customGroupOptions != null)
                {
                    Logger.Verbose(
                        "Getting sound notifiable policies for chat '{0}' using custom group notification preferences '{1}'.",
                        chatId, customGroupOptions);
                    return GetGroupNotifiablePolicies(customGroupOptions.SoundNotificationOptions);
                }

                var customContactOptions = customOptions as WebCustomPrivateNotificationPreference;
                if (customContactOptions != null)
                {
                    Logger.Verbose(
                        "Getting sound notifiable policies for chat '{0}' using custom private notification preferences '{1}'.",
                        chatId, customContactOptions);
                    return GetPrivateNotifiablePolicies(customContactOptions.SoundNotificationOptions);
                }

                Logger.Warn(
                    "Getting sound notifiable policies for chat '{0}' using global notification preferences as the custom preferences '{1}' were not recognized.",
                    chatId, customOptions);
            }
            else
            {
                Logger.Verbose(
                    "Getting sound notifiable policies for chat '{0}' using global notification preferences as there are no enabled custom preferences.",
                    chatId);
            }

            // Going through the public getter repeats the initialization assertion. The current
            // global value is passed by value, so a later change to the global option does not
            // affect a sequence that has already been returned.
            return GetGlobalNotifiablePolicies(chatId, GetGlobalSoundNotificationOptions());
        }

        /// <summary>
        /// Same selection as GetSoundNotifiablePolicies, but it reads the toast options of the
        /// custom preferences and the global toast options.
        /// </summary>
        private IEnumerable<IWebNotifiablePolicy> GetToastNotifiablePolicies(string chatId)
        {
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");

            IWebCustomNotificationPreference customOptions;
            customNotificationPreferences.TryGetValue(chatId, out customOptions);

            if (customOptions != null && customOptions.IsEnabled)
            {
                WebCustomGroupNotificationPreference customGroupOptions = customOptions as WebCustomGroupNotificationPreference;
                if (customGroupOptions != null)
                {
                    Logger.Verbose(
                        "Getting toast notifiable policies for chat '{0}' using custom group notification preferences '{1}'.",
                        chatId, customGroupOptions);
                    return GetGroupNotifiablePolicies(customGroupOptions.ToastNotificationOptions);
                }

                WebCustomPrivateNotificationPreference customContactOptions = customOptions as WebCustomPrivateNotificationPreference;
                if (customContactOptions != null)
                {
                    Logger.Verbose(
                        "Getting toast notifiable policies for chat '{0}' using custom private notification preferences '{1}'.",
                        chatId, customContactOptions);
                    return GetPrivateNotifiablePolicies(customContactOptions.ToastNotificationOptions);
                }

                Logger.Warn(
                    "Getting toast notifiable policies for chat '{0}' using global notification preferences as the custom preferences '{1}' were not recognized.",
                    chatId, customOptions);
            }
            else
            {
                Logger.Verbose(
                    "Getting toast notifiable policies for chat '{0}' using global notification preferences as there are no enabled custom preferences.",
                    chatId);
            }

            return GetGlobalNotifiablePolicies(chatId, GetGlobalToastNotificationOptions());
        }

        /// <summary>
        /// Unlike the private variant, this one also handles Mentions. For example, Alerts plus
        /// Mentions yields the alerts policy followed by a MyMentions filter policy, whereas
        /// AllMessages yields only the all-messages policy, however the other flags are set.
        /// </summary>
        private IEnumerable<IWebNotifiablePolicy> GetGroupNotifiablePolicies(
            WebCustomGroupNotificationOptions notificationOptions)
        {
            if (notificationOptions.HasFlag(WebCustomGroupNotificationOptions.AllMessages))
            {
                yield return AllWebNotifiablePolicy;
                yield break;
            }
            if (notificationOptions.HasFlag(WebCustomGroupNotificationOptions.Alerts))
            {
                yield return AlertsWebNotifiablePolicy;
            }
            if (notificationOptions.HasFlag(WebCustomGroupNotificationOptions.Mentions))
            {
                yield return new WellKnownFilterBasedWebNotifiablePolicy(
                    WellKnownFilterIdentifier.MyMentions, filterSettingsModelCollection);
            }
        }

        /// <summary>
        /// The chat ID is used only by the instant-message policy. Because this is an iterator, the
        /// argument check also runs only on first enumeration. For example, Alerts plus Ims yields
        /// the alerts policy and then an instant-message policy bound to this chat ID.
        /// </summary>
        private IEnumerable<IWebNotifiablePolicy> GetGlobalNotifiablePolicies(string chatId, WebGlobalNotificationOptions notificationOptions)
        {
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");
            if (notificationOptions.HasFlag(WebGlobalNotificationOptions.AllMessages))
            {
                yield return AllWebNotifiablePolicy;
                yield break;
            }
            if (notificationOptions.HasFlag(WebGlobalNotificationOptions.Alerts))
            {
                yield return AlertsWebNotifiablePolicy;
            }
            if (notificationOptions.HasFlag(WebGlobalNotificationOptions.Mentions))
            {
                yield return new WellKnownFilterBasedWebNotifiablePolicy(
                    WellKnownFilterIdentifier.MyMentions, filterSettingsModelCollection);
            }
            if (notificationOptions.HasFlag(WebGlobalNotificationOptions.Ims))
            {
                yield return new InstantMessageBaseWebBaseNotifiablePolicy(chatId, usersModel, multipartyChatModelCollection);
            }
            // LiveStream reuses the same filter-based policy class as Mentions, but with the
            // LiveStream filter identifier.
            if (notificationOptions.HasFlag(WebGlobalNotificationOptions.LiveStream))
            {
                yield return new WellKnownFilterBasedWebNotifiablePolicy(
                    WellKnownFilterIdentifier.LiveStream, filterSettingsModelCollection);
            }
        }
    }
}
