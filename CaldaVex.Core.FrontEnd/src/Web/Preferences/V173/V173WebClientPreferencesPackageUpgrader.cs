/*
 * Upgrades a v16.7 web client preferences package to the v17.3 shape. Each of the two enum
 * settings is carried over by mapping every known member to its v17.3 counterpart, and the two
 * settings that v16.7 lacks are filled from fixed defaults. The work is synchronous, and the
 * result is wrapped in an already-completed task to satisfy the asynchronous upgrader interface.
 */
using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Web.Preferences.V167;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V173
{
    internal sealed class V173WebClientPreferencesPackageUpgrader : IUpgrader<V167WebClientPreferencesPackage, V173WebClientPreferencesPackage>
    {
        /// <summary>
        /// Defaults for the fields missing from v16.7, so upgraded users get titlebar notifications
        /// on and offline contacts shown.
        /// </summary>
        private const bool DefaultTitlebarNotificationsEnabled = true;
        private const bool DefaultHideOfflineContacts = false;

        /// <summary>
        /// A null previous package fails with a NullReferenceException on the first property read,
        /// and unmapped enum values surface as ArgumentException from the helpers below.
        /// </summary>
        public Task<V173WebClientPreferencesPackage> UpgradeAsync(V167WebClientPreferencesPackage previous)
        {
            var messageLayoutType = UpgradeMessageLayoutType(previous.MessageLayoutType);
            var markingAsReadModeType = UpgradeMarkingAsReadModeType(previous.MarkingAsReadModeType);

            var package = new V173WebClientPreferencesPackage(messageLayoutType, markingAsReadModeType, titlebarNotificationsEnabled: DefaultTitlebarNotificationsEnabled, hideOfflineContacts: DefaultHideOfflineContacts);
            return Task.FromResult(package);
        }

#pragma warning disable 6506
        private static V173MessageLayoutType UpgradeMessageLayoutType(
            V167MessageLayoutType previousMessageLayoutType)
        {
            // Maps by member name, so the result does not rely on the v16.7 and v17.3 enums
            // sharing numbers; any other value, such as an integer cast into the enum, throws.
            switch (previousMessageLayoutType)
            {
                case V167MessageLayoutType.ParagraphLayout:
                    return V173MessageLayoutType.ParagraphLayout;
                case V167MessageLayoutType.TableLayout:
                    return V173MessageLayoutType.TableLayout;
                default:
                    throw new ArgumentException($"Cannot upgrade message layout type for unknown type'{previousMessageLayoutType}'.");
            }
        }
#pragma warning restore 6506

#pragma warning disable 6506
        private static V173MarkingAsReadModeType UpgradeMarkingAsReadModeType(
            V167MarkingAsReadModeType previousMarkingAsReadModeType)
        {
            // Same name-based mapping; Automatic and Manual are the only values accepted.
            switch (previousMarkingAsReadModeType)
            {
                case V167MarkingAsReadModeType.Automatic:
                    return V173MarkingAsReadModeType.Automatic;
                case V167MarkingAsReadModeType.Manual:
                    return V173MarkingAsReadModeType.Manual;
                default:
                    throw new ArgumentException($"Cannot upgrade marking as read mode type for unknown type '{previousMarkingAsReadModeType}'.");
            }
        }
#pragma warning restore 6506
    }
}
