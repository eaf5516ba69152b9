using System;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Protocol.Model.Preferences
{
    /// <summary>
    /// Represents a request to set a client-specific notification mode.
    /// </summary>
    public sealed class GenericSetGlobalNotificationModeCommand : ISetNotificationPreferenceCommand
    {
        /// <summary>
        /// An initialization constructor to keep the object immutable after construction.
        /// </summary>
        /// <remarks>
        /// Really the only purpose of the init constructor is to eliminate defensive
        /// copies (that would be necessary if a mutable member was passed as an argument),
        /// and to simplify future refactoring.
        /// </remarks>
        public GenericSetGlobalNotificationModeCommand(GenericGlobalNotificationMode globalNotificationMode)
        {
            // Any enum value is stored unchanged, including an undefined numeric value, because
            // there is no range check.
            GlobalNotificationMode = globalNotificationMode;
        }

        /// <summary>
        /// Gets the notification mode to set for the client.
        /// </summary>
        public GenericGlobalNotificationMode GlobalNotificationMode { get; }

        /// <inheritdoc />
        public override String ToString()
        {
            // An undefined enum value prints as its number rather than a name.
            return String.Format("[Generic Set Global Notification Mode Command: Global Notification Mode='{0}']",
                GlobalNotificationMode);
        }
    }
}
