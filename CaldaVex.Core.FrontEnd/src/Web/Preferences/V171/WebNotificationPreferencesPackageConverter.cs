/*
 * Translates notification preferences in both directions between the WebNotificationPreferences
 * model and the V171 versioned package. GetPreferencesPackage and GetWriteablePreferences each
 * split their input into the custom per-chat preferences and the global toast and sound options,
 * and hand each part to a private static helper. Each per-chat entry is dispatched on its concrete
 * group or private type. Every flags enum is rebuilt name by name rather than cast, so the two
 * enum families need not share numeric values. The class has no fields, and all helpers are
 * static.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V171
{
    /// <summary>
    /// The package converter for <see cref="V171WebNotificationPreferencesPackage"/>.
    /// </summary>
    internal sealed class WebNotificationPreferencesPackageConverter : IPreferencesPackageConverter<WebNotificationPreferences, V171WebNotificationPreferencesPackage>
    {
        /// <inheritdoc />
        public WebNotificationPreferences GetPreferencesPackage(V171WebNotificationPreferencesPackage writeablePreferences)
        {
            // Only the package itself is checked here. Its custom preference collection is checked
            // when it reaches the collection helper, and each element is checked only when the
            // returned sequence is enumerated.
            AssertionHelper.NotNull(writeablePreferences, nameof(writeablePreferences));

            // The custom preferences are passed on as a deferred Select sequence. Each entry is
            // converted, and an unrecognised one throws its ArgumentException, only when that
            // sequence is enumerated, which may happen after this method returns.
            return new WebNotificationPreferences(ConvertV171ToWebCustomNotificationPreferences(writeablePreferences.CustomNotificationPreferences),
                ConvertV171ToWebGlobalNotificationOptions(writeablePreferences.GlobalToastNotificationOptions),
                ConvertV171ToWebGlobalNotificationOptions(writeablePreferences.GlobalSoundNotificationOptions));
        }

        /// <inheritdoc />
        public V171WebNotificationPreferencesPackage GetWriteablePreferences(WebNotificationPreferences preferencesPackage)
        {
            // Mirrors GetPreferencesPackage for the write path with the same lazy conversion. A
            // custom preference of an unknown type surfaces as an ArgumentException only when the
            // package's sequence is enumerated.
            AssertionHelper.NotNull(preferencesPackage, nameof(preferencesPackage));

            return new V171WebNotificationPreferencesPackage(ConvertModelToV171ChatPreferences(preferencesPackage.CustomNotificationPreferences),
                ConvertModelToV171GlobalNotificationOptions(preferencesPackage.GlobalToastNotificationOptions),
                ConvertModelToV171GlobalNotificationOptions(preferencesPackage.GlobalSoundNotificationOptions));
        }

        /// <summary>
        /// Copies the five named global flags, Alerts, AllMessages, Ims, LiveStream and Mentions,
        /// from the V171 enum into the model enum, and any bit without one of these names is
        /// dropped. Example: V171 Alerts|Mentions yields model Alerts|Mentions, whatever numbers
        /// either enum assigns.
        /// </summary>
        private static WebGlobalNotificationOptions ConvertV171ToWebGlobalNotificationOptions(V171WebGlobalNotificationOptions mode)
        {
            // Starting from None and OR-ing in each match means an input carrying none of the
            // named flags converts to None.
            var preferenceMode = WebGlobalNotificationOptions.None;
            if (mode.HasFlag(V171WebGlobalNotificationOptions.Alerts))
            {
                preferenceMode |= WebGlobalNotificationOptions.Alerts;
            }

            if (mode.HasFlag(V171WebGlobalNotificationOptions.AllMessages))
            {
                preferenceMode |= WebGlobalNotificationOptions.AllMessages;
            }

            if (mode.HasFlag(V171WebGlobalNotificationOptions.Ims))
            {
                preferenceMode |= WebGlobalNotificationOptions.Ims;
            }

            if (mode.HasFlag(V171WebGlobalNotificationOptions.LiveStream))
            {
                preferenceMode |= WebGlobalNotificationOptions.LiveStream;
            }

            if (mode.HasFlag(V171WebGlobalNotificationOptions.Mentions))
            {
                preferenceMode |= WebGlobalNotificationOptions.Mentions;
            }

            return preferenceMode;
        }

        /// <summary>
        /// The null check runs at once because this method is not an iterator, but per-element
        /// conversion waits until enumeration. Enumerating the result twice converts every element
        /// twice and builds new objects each time.
        /// </summary>
        private static IEnumerable<IWebCustomNotificationPreference> ConvertV171ToWebCustomNotificationPreferences(IEnumerable<IV171WebCustomNotificationPreference> customNotificationPreferences)
        {
            AssertionHelper.NotNull(customNotificationPreferences, nameof(customNotificationPreferences));

            return customNotificationPreferences.Select(ConvertV171ToWebCustomNotificationPreference);
        }

        /// <summary>
        /// Uses the same eager null check and deferred conversion as the V171-to-model direction,
        /// applying ConvertModelToV171CustomNotificationPreference to each element.
        /// </summary>
        private static IEnumerable<IV171WebCustomNotificationPreference> ConvertModelToV171ChatPreferences(IEnumerable<IWebCustomNotificationPreference> webNotificationPreferences)
        {
            AssertionHelper.NotNull(webNotificationPreferences, nameof(webNotificationPreferences));

            return webNotificationPreferences.Select(ConvertModelToV171CustomNotificationPreference);
        }

        /// <summary>
        /// Only the group and private V171 classes are recognised. ChatId and IsEnabled are copied
        /// unchanged, while the toast and sound options go through the matching options overload.
        /// </summary>
        private static IWebCustomNotificationPreference ConvertV171ToWebCustomNotificationPreference(IV171WebCustomNotificationPreference webNotificationPreference)
        {
            AssertionHelper.NotNull(webNotificationPreference, nameof(webNotificationPreference));

            // The ConvertCustomGroupNotificationOptions overloads are chosen by argument type, so
            // passing V171 options here selects the overload that returns model options.
            if (webNotificationPreference is V171WebCustomGroupNotificationPreference webCustomGroupNotificationPreference)
            {
                return new WebCustomGroupNotificationPreference(webCustomGroupNotificationPreference.ChatId, webCustomGroupNotificationPreference.IsEnabled,
                    ConvertCustomGroupNotificationOptions(webCustomGroupNotificationPreference.ToastNotificationOptions),
                    ConvertCustomGroupNotificationOptions(webCustomGroupNotificationPreference.SoundNotificationOptions));
            }

            if (webNotificationPreference is V171WebCustomPrivateNotificationPreference webCustomPrivateNotificationPreference)
            {
                return new WebCustomPrivateNotificationPreference(webCustomPrivateNotificationPreference.ChatId, webCustomPrivateNotificationPreference.IsEnabled,
                    ConvertCustomPrivateNotificationOptions(webCustomPrivateNotificationPreference.ToastNotificationOptions),
                    ConvertCustomPrivateNotificationOptions(webCustomPrivateNotificationPreference.SoundNotificationOptions));
            }

            // Any other implementation of IV171WebCustomNotificationPreference ends here, and the
            // message embeds the object's ToString output.
            throw new ArgumentException($"Cannot create custom notification preference for preference '{webNotificationPreference}' as it is not recognized.", nameof(webNotificationPreference));
        }

        /// <summary>
        /// Reverses ConvertV171ToWebCustomNotificationPreference, testing group before private. A
        /// new implementation of IWebCustomNotificationPreference needs a branch here and in the
        /// other direction, or its conversion throws.
        /// </summary>
        private static IV171WebCustomNotificationPreference ConvertModelToV171CustomNotificationPreference(IWebCustomNotificationPreference webCustomNotificationPreference)
        {
            AssertionHelper.NotNull(webCustomNotificationPreference, nameof(webCustomNotificationPreference));

            if (webCustomNotificationPreference is WebCustomGroupNotificationPreference webCustomGroupNotificationPreference)
            {
                return new V171WebCustomGroupNotificationPreference(webCustomGroupNotificationPreference.ChatId, webCustomGroupNotificationPreference.IsEnabled,
                    ConvertCustomGroupNotificationOptions(webCustomGroupNotificationPreference.ToastNotificationOptions),
                    ConvertCustomGroupNotificationOptions(webCustomGroupNotificationPreference.SoundNotificationOptions));
            }

            if (webCustomNotificationPreference is WebCustomPrivateNotificationPreference webCustomPrivateNotificationPreference)
            {
                return new V171WebCustomPrivateNotificationPreference(webCustomPrivateNotificationPreference.ChatId, webCustomPrivateNotificationPreference.IsEnabled,
                    ConvertCustomPrivateNotificationOptions(webCustomPrivateNotificationPreference.ToastNotificationOptions),
                    ConvertCustomPrivateNotificationOptions(webCustomPrivateNotificationPreference.SoundNotificationOptions));
            }

            throw new ArgumentException($"Cannot create versioned custom notification preference for preference '{webCustomNotificationPreference}' as it is not recognized.", nameof(webCustomNotificationPreference));
        }

        /// <summary>
        /// Inverts ConvertV171ToWebGlobalNotificationOptions over the same five flag names, so a
        /// value made only of those flags comes back unchanged after a round trip through both
        /// methods.
        /// </summary>
        private static V171WebGlobalNotificationOptions ConvertModelToV171GlobalNotificationOptions(WebGlobalNotificationOptions mode)
        {
            var preferenceMode = V171WebGlobalNotificationOptions.None;
            if (mode.HasFlag(WebGlobalNotificationOptions.Alerts))
            {
                preferenceMode |= V171WebGlobalNotificationOptions.Alerts;
            }

            if (mode.HasFlag(WebGlobalNotificationOptions.AllMessages))
            {
                preferenceMode |= V171WebGlobalNotificationOptions.AllMessages;
            }

            if (mode.HasFlag(WebGlobalNotificationOptions.Ims))
            {
                preferenceMode |= V171WebGlobalNotificationOptions.Ims;
            }

            if (mode.HasFlag(WebGlobalNotificationOptions.LiveStream))
            {
                preferenceMode |= V171WebGlobalNotificationOptions.LiveStream;
            }

            if (mode.HasFlag(WebGlobalNotificationOptions.Mentions))
            {
                preferenceMode |= V171WebGlobalNotificationOptions.Mentions;
            }

            return preferenceMode;
        }

        /// <summary>
        /// Group options carry only Alerts, AllMessages and Mentions. This overload maps model to
        /// V171 and is used when building the package.
        /// </summary>
        private static V171WebCustomGroupNotificationOptions ConvertCustomGroupNotificationOptions(WebCustomGroupNotificationOptions mode)
        {
            var preferenceMode = V171WebCustomGroupNotificationOptions.None;
            if (mode.HasFlag(WebCustomGroupNotificationOptions.Alerts))
            {
                preferenceMode |= V171WebCustomGroupNotificationOptions.Alerts;
            }

            if (mode.HasFlag(WebCustomGroupNotificationOptions.AllMessages))
            {
                preferenceMode |= V171WebCustomGroupNotificationOptions.AllMessages;
            }

            if (mode.HasFlag(WebCustomGroupNotificationOptions.Mentions))
            {
                preferenceMode |= V171WebCustomGroupNotificationOptions.Mentions;
            }

            return preferenceMode;
        }

        /// <summary>
        /// Maps V171 group options back to the model. The compiler picks between this overload and
        /// the model-to-V171 one by the argument's enum type.
        /// </summary>
        private static WebCustomGroupNotificationOptions ConvertCustomGroupNotificationOptions(V171WebCustomGroupNotificationOptions mode)
        {
            var preferenceMode = WebCustomGroupNotificationOptions.None;
            if (mode.HasFlag(V171WebCustomGroupNotificationOptions.Alerts))
            {
                preferenceMode |= WebCustomGroupNotificationOptions.Alerts;
            }

            if (mode.HasFlag(V171WebCustomGroupNotificationOptions.AllMessages))
            {
                preferenceMode |= WebCustomGroupNotificationOptions.AllMessages;
            }

            if (mode.HasFlag(V171WebCustomGroupNotificationOptions.Mentions))
            {
                preferenceMode |= WebCustomGroupNotificationOptions.Mentions;
            }

            return preferenceMode;
        }

        /// <summary>
        /// Private chat options carry only Alerts and AllMessages. Example: V171 AllMessages yields
        /// model AllMessages, and a V171 value with neither named flag yields None.
        /// </summary>
        private static WebCustomPrivateNotificationOptions ConvertCustomPrivateNotificationOptions(V171WebCustomPrivateNotificationOptions mode)
        {
            var preferenceMode = WebCustomPrivateNotificationOptions.None;
            if (mode.HasFlag(V171WebCustomPrivateNotificationOptions.Alerts))
            {
                preferenceMode |= WebCustomPrivateNotificationOptions.Alerts;
            }

            if (mode.HasFlag(V171WebCustomPrivateNotificationOptions.AllMessages))
            {
                preferenceMode |= WebCustomPrivateNotificationOptions.AllMessages;
            }

            return preferenceMode;
        }

        /// <summary>
        /// Maps model private options to V171 when the package is written, over the same two flags
        /// as the reverse overload.
        /// </summary>
        private static V171WebCustomPrivateNotificationOptions ConvertCustomPrivateNotificationOptions(WebCustomPrivateNotificationOptions mode)
        {
            var preferenceMode = V171WebCustomPrivateNotificationOptions.None;
            if (mode.HasFlag(WebCustomPrivateNotificationOptions.Alerts))
            {
                preferenceMode |= V171WebCustomPrivateNotificationOptions.Alerts;
            }

            if (mode.HasFlag(WebCustomPrivateNotificationOptions.AllMessages))
            {
                preferenceMode |= V171WebCustomPrivateNotificationOptions.AllMessages;
            }

            return preferenceMode;
        }
    }
}
