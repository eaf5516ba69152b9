/*
 * Converts between group preferences, group settings and group update settings. It needs an
 * ordering id provider to build a preference, and an instance id generator plus the group chat
 * pool's URI and name to build a setting.
 */
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Collaboration.Model.Preferences;

namespace CaldaVex.Core.Ucma.Preferences.Groups
{
    internal interface IGroupPreferenceConverter
    {
        IGroupPreference Convert(IGroupSetting groupSetting, IGroupUpdateSetting groupUpdateSetting, IOrderingIdProvider messageOrderingIdProvider);
        IGroupSetting Convert(SaveableGroupPreference saveableGroupPreference, IPreferencesPresenceCategoryInstanceIdGenerator instanceIdGenerator, System.Uri groupChatPoolUri, string groupChatPoolName);
        /// <summary>
        /// Two overloads build an update setting that carries a last-read message id, starting from
        /// either a group setting or an existing update setting.
        /// </summary>
        IGroupUpdateSetting Convert(IGroupSetting groupSetting, IMessageId lastReadId);
        IGroupUpdateSetting Convert(IGroupUpdateSetting groupUpdateSetting, IMessageId lastReadId);
    }
}
