using System;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Protocol.Model.Preferences
{
    /// <summary>
    /// Represents a request to update the global notification preference in the server model.
    /// </summary>
    public sealed class GenericGlobalNotificationPreferencesUpdate : INotificationPreferencesUpdate
    {
        /// <summary>
        /// An initialization constructor to keep the object immutable after construction.
        /// </summary>
        /// <remarks>
        /// Really the only purpose of the init constructor is to eliminate defensive
        /// copies (that would be necessary if a mutable member was passed as an argument),
        /// and to simplify future refactoring.
        /// </remarks>
        public GenericGlobalNotificationPreferencesUpdate(GenericGlobalNotificationMode globalNotificationMode)
        {
            // Any enum value is stored unchanged, including an undefined numeric value, because
            // there is no range check.
            GlobalNotificationMode = globalNotificationMode;
        }

        /// <summary>
        /// Gets the new global notification setting for the client.
        /// </summary>
        public GenericGlobalNotificationMode GlobalNotificationMode { get; }

        /// <inheritdoc />
        public override String ToString()
        {
            // An undefined enum value prints as its number rather than a name.
            return String.Format("[Generic Global Notification Preferences Update: Global Notification Mode='{0}']",
                GlobalNotificationMode);
        }
    }
}
