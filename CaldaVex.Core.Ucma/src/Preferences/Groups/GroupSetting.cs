/*
 * Immutable group setting as stored in a presence category. It extends the common instance ID,
 * version and publish time with the group's URL, name, setting value and pool details. Equality
 * and hashing use the same fields, so instances can serve as dictionary keys or set members.
 */
using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Preferences.Groups
{
    internal sealed class GroupSetting : PresenceCategorySetting, IGroupSetting
    {
        public GroupSetting(long instanceId, long version, DateTime publishTime, string url, string name, int setting, string poolName, string poolUri)
            : base(instanceId, version, publishTime)
        {
            // All four strings are required to be non-null, which Equals relies on when calling
            // Equals on them.
            AssertionHelper.NotNull(url, "url");
            AssertionHelper.NotNull(name, "name");
            AssertionHelper.NotNull(poolName, "poolName");
            AssertionHelper.NotNull(poolUri, "poolUri");

            Url = url;
            Name = name;
            Setting = setting;
            PoolName = poolName;
            PoolUri = poolUri;
        }

        public string Url { get; }
        public string Name { get; }
        public int Setting { get; }
        public string PoolName { get; }
        public string PoolUri { get; }

        public bool Equals(IGroupSetting other)
        {
            // Version and PublishTime are excluded, so two settings that differ only in those
            // compare equal; string fields compare case-sensitively.
            return other != null && Name.Equals(other.Name, StringComparison.Ordinal) && Url.Equals(other.Url, StringComparison.Ordinal) && Setting.Equals(other.Setting) && InstanceId.Equals(other.InstanceId) && PoolName.Equals(other.PoolName, StringComparison.Ordinal) && PoolUri.Equals(other.PoolUri, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            // Any object that is not an IGroupSetting becomes null here and so compares unequal.
            var other = obj as IGroupSetting;
            return Equals(other);
        }

        public override int GetHashCode()
        {
            return
                new HashCodeBuilder().AddItems(Name, Url, Setting, InstanceId).AddItems(PoolName, PoolUri).Result;
        }

        public override string ToString()
        {
            return string.Format("[GroupSetting: InstanceID='{0}', Version='{1}', PublishTime='{2}', URL='{3}', Name='{4}', Pool URI='{5}', Pool Name='{6}']", InstanceId, Version, PublishTime, Url, Name, PoolUri, PoolName);
        }
    }
}
