using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Protocol.Model.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Model;


namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
    /// <summary>
    /// Provides a simple "always true" <see cref="IGenericNotificationPreferencesModel"/> implementation that always reports that
    /// any update is significant and thus should be propagated to the server.
    /// This should only be used when nothing is known about the internal application
    /// semantics (like during a login process, in the "ForClients" class library).
    /// If more information is available, a more complete implementation is required.
    /// This is just a stop-gap measure while moving away from a notification-specific model.
    /// </summary>
    internal sealed class SimpleMobileNotificationPreferencesModel : AbstractPreferencesModel<GenericNotificationPreferencesPackage>, IGenericNotificationPreferencesModel
    {
        public SimpleMobileNotificationPreferencesModel(IPreferencesPackageLoader<GenericNotificationPreferencesPackage> preferencesPackageLoader,
            IPreferencesSaver<GenericNotificationPreferencesPackage> preferencesPackageSaver, String description)
            : base(preferencesPackageLoader, preferencesPackageSaver, description)
        {
            /* Nothing to do. */
        }

        /// <summary>
        /// Handlers are discarded and never raised, since no state in this model ever changes.
        /// </summary>
        public event EventHandler<EventArgs> GlobalNotificationModeChanged
        {
            add { }
            remove { }
        }

        public event EventHandler<GenericCustomNotificationModeChangedEventArgs> CustomNotificationModeChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Every chat reports None, matching GetCustomNotificationMode.
        /// </summary>
        public GenericCustomNotificationMode DefaultCustomNotificationMode
        {
            get { return GenericCustomNotificationMode.None; }
        }

        /// <summary>
        /// The call is accepted and ignored, so GetGlobalNotificationMode still returns All
        /// afterwards.
        /// </summary>
        public void SetGlobalNotificationMode(GenericGlobalNotificationMode notificationMode)
        {
        }

        public GenericGlobalNotificationMode GetGlobalNotificationMode()
        {
            return GenericGlobalNotificationMode.All;
        }

        /// <summary>
        /// A null chat ID is still rejected even though nothing is stored, so callers face the same
        /// argument rules as with a full model.
        /// </summary>
        public void SetCustomNotificationMode(String chatId, GenericCustomNotificationMode customNotificationMode)
        {
            AssertionHelper.NotNull(chatId, "chatId");
        }

        public GenericCustomNotificationMode GetCustomNotificationMode(String chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");
            return GenericCustomNotificationMode.None;
        }

        public IEnumerable<String> GetCustomNotificationModeChatIds()
        {
            // Unlike the other getters, this one requires the model to be initialised first. Even
            // then, the result is always empty.
            AssertInitialized("get all custom notification mode chat ids");
            return Enumerable.Empty<String>();
        }

        public IGenericNotifiablePolicy GetNotifiablePolicy(String chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");
            // Every chat is treated as notifiable, whatever its ID.
            return new AllGenericNotifiablePolicy();
        }

        protected override void InitializeFromPreferencesPackage(GenericNotificationPreferencesPackage preferencesPackage)
        {
            // The package must be non-null, but its contents are ignored.
            AssertionHelper.NotNull(preferencesPackage, "preferencesPackage");
        }

        protected override void InitializeDefaults()
        {
        }
    }
}
