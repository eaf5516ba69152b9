/*
 * Turns a V173 preferences package into a V175 one without awaiting anything and returns it as an
 * already completed task. The two enum settings go through one-to-one switch mappings, and any
 * value those switches do not list throws ArgumentException. The two flags are copied unchanged.
 * The conversations ordering is not read from the V173 package at all; it is filled from a
 * constant.
 */
using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.FrontEnd.Web.Preferences.V173;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V175
{
    /// <summary>
    /// Upgrades <see cref="V173WebClientPreferencesPackage"/> instances
    /// to <see cref="V175WebClientPreferencesPackage"/> instances.
    /// </summary>
    internal sealed class V175WebClientPreferencesPackageUpgrader : IUpgrader<V173WebClientPreferencesPackage, V175WebClientPreferencesPackage>
    {
        #region Interface IUpgrader<V173WebClientPreferencesPackage,V175WebClientPreferencesPackage>

        /// <inheritdoc cref="IUpgrader{TPrevious, TNext}.UpgradeAsync(TPrevious)"/>
        public Task<V175WebClientPreferencesPackage> UpgradeAsync(V173WebClientPreferencesPackage previous)
        {
            // The method is not async, so an ArgumentException from either mapping escapes from
            // the call itself rather than faulting the returned task. For example, V173
            // TableLayout with Manual gives TableLayout, Manual, Alphabetical and the two copied
            // flags.
            V175MessageLayoutType upgradeMessageLayoutMode = UpgradeMessageLayoutType(previous.MessageLayoutType);
            V175MarkingAsReadModeType upgradeMarkingAsReadingMode = UpgradeMarkingAsReadModeType(previous.MarkingAsReadModeType);

            return Task.FromResult(new V175WebClientPreferencesPackage(upgradeMessageLayoutMode, upgradeMarkingAsReadingMode, DefaultUpgradeConversationsOrderingMode, previous.TitlebarNotificationsEnabled, previous.HideOfflineContacts));
        }

        #endregion


        #region Implementation

        /// <summary>
        /// Conversations ordering given to every package upgraded to V175.
        /// </summary>
        private const V175ConversationsOrderingMode DefaultUpgradeConversationsOrderingMode = V175ConversationsOrderingMode.Alphabetical;

        /// <summary>
        /// Maps each member to the V175 member of the same name. Any unlisted value, such as an
        /// integer cast into the enum, reaches the default branch and throws.
        /// </summary>
        private static V175MessageLayoutType UpgradeMessageLayoutType(V173MessageLayoutType previousMessageLayoutType)
        {
            switch (previousMessageLayoutType)
            {
                case V173MessageLayoutType.ParagraphLayout:
                    return V175MessageLayoutType.ParagraphLayout;
                case V173MessageLayoutType.TableLayout:
                    return V175MessageLayoutType.TableLayout;
                default:
                    throw new ArgumentException(string.Format("Cannot upgrade message layout type for unknown type'{0}'.", previousMessageLayoutType));
            }
        }

        /// <summary>
        /// Same pattern as the layout mapping: same-named members, with a throw for anything else.
        /// </summary>
        private static V175MarkingAsReadModeType UpgradeMarkingAsReadModeType(V173MarkingAsReadModeType previousMarkingAsReadModeType)
        {
            switch (previousMarkingAsReadModeType)
            {
                case V173MarkingAsReadModeType.Automatic:
                    return V175MarkingAsReadModeType.Automatic;
                case V173MarkingAsReadModeType.Manual:
                    return V175MarkingAsReadModeType.Manual;
                default:
                    throw new ArgumentException(string.Format("Cannot upgrade marking as read mode type for unknown type '{0}'.", previousMarkingAsReadModeType));
            }
        }
        #endregion
    }
}
