/*
 * Group as a presence category setting, with URL, name, an int setting code, and pool name and
 * URI.
 */
using System;

namespace CaldaVex.Core.Ucma.Preferences.Groups
{
    internal interface IGroupSetting : IPresenceCategorySetting, IEquatable<IGroupSetting>
    {
        string Url { get; }

        string Name { get; }

        int Setting { get; }

        string PoolName { get; }
        string PoolUri { get; }
    }
}
