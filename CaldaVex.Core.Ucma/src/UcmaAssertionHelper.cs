using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Users;
using System;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Helper class used to assert various UCMA rules.
    /// </summary>
    internal static class UcmaAssertionHelper
    {
        /// <summary>
        /// Asserts that the given value is a valid instance ID.
        /// </summary>
        /// <param name="instanceId">The value to assert.</param>
        /// <param name="propertyName">The name of the property being asserted. This should be
        /// in the form ClassName+"."+PropertyName.</param>
        /// <exception cref="ArgumentException">If the instance ID is invalid.</exception>
        public static void ValidInstanceId(long instanceId, string propertyName)
        {
            // The upper bound is uint.MaxValue, so the value must fit in an unsigned 32-bit range.
            // For example, 4294967295 passes, while 4294967296 and -1 throw.
            if ((instanceId < 0) || (instanceId > uint.MaxValue))
            {
                var message = String.Format("The given instance ID property '{0}' with value '{1}' is not a valid UCMA instance ID.", propertyName, instanceId);
                throw new ArgumentException(message, propertyName);
            }
        }

        /// <summary>
        /// Asserts that the given value is a valid container ID.
        /// </summary>
        /// <param name="containerId">The value to assert.</param>
        /// <param name="propertyName">The name of the property being asserted. This should be
        /// in the form ClassName+"."+PropertyName.</param>
        /// <exception cref="ArgumentException">If the container ID is invalid.</exception>
        public static void ValidContainerId(long containerId, string propertyName)
        {
            // The upper bound is short.MaxValue, so the valid range is 0 to 32767 inclusive. For
            // example, 32768 throws.
            if ((containerId < 0) || (containerId > short.MaxValue))
            {
                var message = String.Format("The given container ID property '{0}' with value '{1}' is not a valid UCMA container ID.", propertyName, containerId);
                throw new ArgumentException(message, propertyName);
            }
        }

        /// <summary>
        /// Asserts that the given supported modalities and preferences pair do not overlap.
        /// </summary>
        /// <param name="modalities">The modalities to assert.</param>
        /// <param name="preferences">The preferences to assert.</param>
        /// <exception cref="ArgumentException">If the supported modalities and preferences conflict.</exception>
        public static void ValidPreferencesForModalities(SupportedModalities modalities, SupportedPreferences preferences)
        {
            // Contacts preferences require instant messaging. Any other preference is allowed without
            // it.
            if (!modalities.HasFlag(SupportedModalities.InstantMessaging) && preferences.HasFlag(SupportedPreferences.Contacts))
            {
                throw new ArgumentException(String.Format("The given preferences '{0}' are not supported with instant messaging disabled.", preferences));
            }

            // Group, invitation and filter preferences all require group chat. Having any one of
            // them set without group chat throws.
            if (!modalities.HasFlag(SupportedModalities.GroupChat))
            {
                if (preferences.HasFlag(SupportedPreferences.Groups)
                    || preferences.HasFlag(SupportedPreferences.Invitations)
                    || preferences.HasFlag(SupportedPreferences.Filters))
                {
                    throw new ArgumentException(String.Format("The given preferences '{0}' are not supported with group messaging disabled.", preferences));
                }
            }
        }

        /// <summary>
        /// Asserts that the given group message ID is valid.
        /// </summary>
        /// <param name="messageId">The message ID to assert.</param>
        /// <exception cref="ArgumentException">If the message ID is invalid.</exception>
        public static void ValidGroupMessageId(long messageId)
        {
            // Zero is accepted, despite the message text saying the value must be greater than 0.
            // The type thrown is ArgumentOutOfRangeException, a subtype of ArgumentException, and
            // the formatted text is passed as its first argument, which sets the parameter name.
            if (messageId < 0)
            {
                throw new ArgumentOutOfRangeException(String.Format("The given message ID '{0}' is not a valid message ID. The value must be greater than 0.", messageId));
            }
        }

        /// <summary>
        /// Asserts that the given presence state is valid to be used as a user presence state.
        /// </summary>
        /// <param name="presenceState">The presence state to assert.</param>
        /// <param name="propertyName">The name of the property being asserted. This should be
        /// in the form ClassName+"."+PropertyName.</param>
        /// <exception cref="ArgumentException">If the presence state is not a valid user presence state.</exception>
        public static void ValidUserPresenceState(PresenceState presenceState, string propertyName)
        {
            switch (presenceState)
            {
                // Supported
                case PresenceState.Available:
                // A user may take six presence states. Any other value, including one added to the
                // enum later, falls to the default branch and throws.
                case PresenceState.Away:
                case PresenceState.DoNotDisturb:
                case PresenceState.Busy:
                case PresenceState.BeRightBack:
                case PresenceState.Offline:
                    break;

                default:
                    throw new ArgumentException(String.Format("The given presence state '{0}' with value '{1}' does not represent a valid user presence state.", propertyName, presenceState), propertyName);
            }
        }

        /// <summary>
        /// Asserts that the given presence state is valid to be used as a machine presence state.
        /// </summary>
        /// <param name="presenceState">The presence state to assert.</param>
        /// <param name="propertyName">The name of the property being asserted. This should be
        /// in the form ClassName+"."+PropertyName.</param>
        /// <exception cref="ArgumentException">If the presence state is not a valid machine presence state.</exception>
        public static void ValidMachinePresenceState(PresenceState presenceState, string propertyName)
        {
            switch (presenceState)
            {
                // Supported
                case PresenceState.Available:
                // A machine may take only three states, a narrower set than for a user. For
                // example, Away is valid for a user but throws here.
                case PresenceState.DoNotDisturb:
                case PresenceState.Offline:
                    break;

                default:
                    throw new ArgumentException(String.Format("The given presence state '{0}' with value '{1}' does not represent a valid machine presence state.", propertyName, presenceState), propertyName);
            }
        }
    }
}
