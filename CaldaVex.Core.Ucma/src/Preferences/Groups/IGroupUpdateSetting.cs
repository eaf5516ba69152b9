/*
 * Presence category setting that records a long message id for a group URL.
 */
using System;

namespace CaldaVex.Core.Ucma.Preferences.Groups
{
    internal interface IGroupUpdateSetting : IPresenceCategorySetting, IEquatable<IGroupUpdateSetting>
    {
        string Url { get; }

        long MessageId { get; }
    }
}
