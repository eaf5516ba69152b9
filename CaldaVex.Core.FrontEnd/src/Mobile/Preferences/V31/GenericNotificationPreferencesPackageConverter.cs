/*
 * Translates notification preferences both ways between the v3.1 protocol model and the generic
 * user-services model. GetPreferencesPackage goes from v3.1 to generic, and
 * GetWriteablePreferences goes back. Each converts the global mode through one switch and maps the
 * chat list with a deferred Select, carrying each entry's chat id and custom mode across. The two
 * directions mirror each other case by case, so Mentions pairs with MyMentions and Alert with
 * Alerts, and every named value comes back unchanged after a round trip.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Protocol.Model.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V31
{
    /// <summary>
    /// Converts for the v3.1 preferences protocol.
    /// </summary>
    internal sealed class GenericNotificationPreferencesPackageConverter : IPreferencesPackageConverter<GenericNotificationPreferencesPackage, V31GenericNotificationPreferencesPackage>
    {
        /// <inheritdoc />
        public GenericNotificationPreferencesPackage GetPreferencesPackage(V31GenericNotificationPreferencesPackage writeablePreferences)
        {
            AssertionHelper.NotNull(writeablePreferences, "writeablePreferences");
            // The package null check runs here, and the chat sequence null check runs during this
            // call. A null entry inside the sequence only throws once the returned ChatPreferences
            // is enumerated.
            return new GenericNotificationPreferencesPackage(ConvertV31ToGenericGlobalNotificationMode(writeablePreferences.GlobalNotificationMode), ConvertV31ToGenericChatPreferences(writeablePreferences.ChatPreferences));
        }

        /// <inheritdoc />
        public V31GenericNotificationPreferencesPackage GetWriteablePreferences(GenericNotificationPreferencesPackage preferencesPackage)
        {
            AssertionHelper.NotNull(preferencesPackage, "preferencesPackage");
            return new V31GenericNotificationPreferencesPackage(ConvertGenericToV31GlobalNotificationMode(preferencesPackage.GlobalNotificationMode), ConvertGenericToV31ChatPreferences(preferencesPackage.ChatPreferences));
        }

        /// <summary>
        /// Only the naming differs between the two enums. v3.1 Mentions becomes MyMentions, and
        /// ConvertGenericToV31GlobalNotificationMode reverses each mapping.
        /// </summary>
        private static GenericGlobalNotificationMode ConvertV31ToGenericGlobalNotificationMode(V31GenericGlobalNotificationMode mode)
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
                // A value outside the named members, such as one cast from an out-of-range
                // integer, becomes LiveStream instead of throwing. The reverse mapping uses the
                // same fallback.
                default:
                    // Default to livestream if an unknown mode is encountered.
                    return GenericGlobalNotificationMode.LiveStream;
            }
        }

        /// <summary>
        /// The sequence null check happens now, but Select is deferred.
        /// ConvertV31ToGenericCustomNotificationPreference and its per-entry assertion run only
        /// when the result is enumerated, and they run again on each further enumeration.
        /// </summary>
        private static IEnumerable<GenericChatSpecificNotificationPreference> ConvertV31ToGenericChatPreferences(IEnumerable<V31GenericChatSpecificNotificationPreference> genericChatSpecificNotificationPreferences)
        {
            AssertionHelper.NotNull(genericChatSpecificNotificationPreferences, "genericChatSpecificNotificationPreferences");
            return genericChatSpecificNotificationPreferences.Select(ConvertV31ToGenericCustomNotificationPreference);
        }

        /// <summary>
        /// This mirrors ConvertV31ToGenericChatPreferences for the write direction, with the same
        /// eager sequence check and deferred per-entry conversion.
        /// </summary>
        private static IEnumerable<V31GenericChatSpecificNotificationPreference> ConvertGenericToV31ChatPreferences(IEnumerable<GenericChatSpecificNotificationPreference> genericChatSpecificNotificationPreferences)
        {
            AssertionHelper.NotNull(genericChatSpecificNotificationPreferences, "genericChatSpecificNotificationPreferences");
            return genericChatSpecificNotificationPreferences.Select(ConvertGenericToV31CustomNotificationPreference);
        }

        /// <summary>
        /// The v3.1 Id is copied into ChatId. The generic type is filled through an object
        /// initializer, while the v3.1 type takes its values through its constructor.
        /// </summary>
        private static GenericChatSpecificNotificationPreference ConvertV31ToGenericCustomNotificationPreference(V31GenericChatSpecificNotificationPreference genericChatSpecificNotificationPreference)
        {
            AssertionHelper.NotNull(genericChatSpecificNotificationPreference, "genericChatSpecificNotificationPreference");
            return new GenericChatSpecificNotificationPreference
            {
                ChatId = genericChatSpecificNotificationPreference.Id,
                CustomNotificationMode = ConvertCustomNotificationMode(genericChatSpecificNotificationPreference.CustomNotificationMode)
            };
        }

        /// <summary>
        /// ChatId goes back into the v3.1 Id, so a chat id passes through a round trip unchanged.
        /// </summary>
        private static V31GenericChatSpecificNotificationPreference ConvertGenericToV31CustomNotificationPreference(GenericChatSpecificNotificationPreference genericChatSpecificNotificationPreference)
        {
            AssertionHelper.NotNull(genericChatSpecificNotificationPreference, "genericChatSpecificNotificationPreference");
            return new V31GenericChatSpecificNotificationPreference(genericChatSpecificNotificationPreference.ChatId, ConvertGenericToV31CustomNotificationMode(genericChatSpecificNotificationPreference.CustomNotificationMode));
        }

        /// <summary>
        /// The generic Alerts maps to the singular v3.1 Alert, and the MyMentions variants map to
        /// the plain Mentions names.
        /// </summary>
        private static V31GenericCustomNotificationMode ConvertGenericToV31CustomNotificationMode(GenericCustomNotificationMode genericCustomNotificationMode)
        {
            switch (genericCustomNotificationMode)
            {
                case GenericCustomNotificationMode.All:
                    return V31GenericCustomNotificationMode.All;
                case GenericCustomNotificationMode.Alerts:
                    return V31GenericCustomNotificationMode.Alert;
                case GenericCustomNotificationMode.None:
                    return V31GenericCustomNotificationMode.None;
                case GenericCustomNotificationMode.MyMentions:
                    return V31GenericCustomNotificationMode.Mentions;
                case GenericCustomNotificationMode.AlertsAndMyMentions:
                    return V31GenericCustomNotificationMode.AlertsAndMentions;
                // Unknown generic values become None, matching the fallback of
                // ConvertCustomNotificationMode below.
                default:
                    // Default to None if an unknown mode is encountered.
                    return V31GenericCustomNotificationMode.None;
            }
        }

        /// <summary>
        /// Despite its neutral name, this goes from v3.1 to generic and is the inverse of
        /// ConvertGenericToV31CustomNotificationMode.
        /// </summary>
        private static GenericCustomNotificationMode ConvertCustomNotificationMode(V31GenericCustomNotificationMode genericCustomNotificationMode)
        {
            switch (genericCustomNotificationMode)
            {
                case V31GenericCustomNotificationMode.All:
                    return GenericCustomNotificationMode.All;
                case V31GenericCustomNotificationMode.Alert:
                    return GenericCustomNotificationMode.Alerts;
                case V31GenericCustomNotificationMode.None:
                    return GenericCustomNotificationMode.None;
                case V31GenericCustomNotificationMode.Mentions:
                    return GenericCustomNotificationMode.MyMentions;
                case V31GenericCustomNotificationMode.AlertsAndMentions:
                    return GenericCustomNotificationMode.AlertsAndMyMentions;
                default:
                    // Default to None if an unknown mode is encountered.
                    return GenericCustomNotificationMode.None;
            }
        }

        /// <summary>
        /// This is the inverse of ConvertV31ToGenericGlobalNotificationMode. For example,
        /// LiveStreamAndMyMentions becomes LiveStreamAndMentions, which the other method maps back
        /// to LiveStreamAndMyMentions.
        /// </summary>
        private static V31GenericGlobalNotificationMode ConvertGenericToV31GlobalNotificationMode(GenericGlobalNotificationMode genericGlobalNotificationMode)
        {
            switch (genericGlobalNotificationMode)
            {
                case GenericGlobalNotificationMode.LiveStream:
                    return V31GenericGlobalNotificationMode.LiveStream;
                case GenericGlobalNotificationMode.All:
                    return V31GenericGlobalNotificationMode.All;
                case GenericGlobalNotificationMode.Custom:
                    return V31GenericGlobalNotificationMode.Custom;
                case GenericGlobalNotificationMode.MyMentions:
                    return V31GenericGlobalNotificationMode.Mentions;
                case GenericGlobalNotificationMode.LiveStreamAndMyMentions:
                    return V31GenericGlobalNotificationMode.LiveStreamAndMentions;
                // Falling back to LiveStream keeps the write direction consistent with the read
                // direction's default.
                default:
                    // Default to LiveStream if an unknown mode is encountered.
                    return V31GenericGlobalNotificationMode.LiveStream;
            }
        }
    }
}
