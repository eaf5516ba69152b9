/*
 * An immutable group invitation setting: the presence category metadata plus the first id, last id
 * and pool. Equality and hashing use FirstId, LastId, InstanceId and Pool, ignoring Version and
 * PublishTime.
 */
using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Preferences.Invitations
{
    internal sealed class GroupInvitationSetting : PresenceCategorySetting, IGroupInvitationSetting
    {
        /// <summary>
        /// lastId comes before firstId here, the reverse of the property order.
        /// </summary>
        public GroupInvitationSetting(long instanceId, long version, DateTime publishTime, int lastId, int firstId, string pool)
            : base(instanceId, version, publishTime)
        {
            AssertionHelper.NotNull(pool, "pool");

            LastId = lastId;
            FirstId = firstId;
            Pool = pool;
        }

        public int FirstId { get; }

        public int LastId { get; }

        public string Pool { get; }

        public bool Equals(IGroupInvitationSetting other)
        {
            if (other == null)
            {
                return false;
            }

            // Version and PublishTime are left out, so two publications of the same content count
            // as equal even when their versions differ. Pool is compared ordinally and
            // case-sensitively.
            return FirstId.Equals(other.FirstId) && LastId.Equals(other.LastId) && InstanceId.Equals(other.InstanceId) && Pool.Equals(other.Pool, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            // Any object that does not implement IGroupInvitationSetting becomes null and compares
            // unequal.
            var other = obj as IGroupInvitationSetting;
            return Equals(other);
        }

        public override int GetHashCode()
        {
            // Uses the same four fields as Equals, so equal settings hash alike.
            return new HashCodeBuilder().AddItems(FirstId, LastId, InstanceId, Pool).Result;
        }

        public override string ToString()
        {
            return $"[GroupInvitationSetting: InstanceID='{InstanceId}', Version='{Version}', PublishTime='{PublishTime}', FirstID='{FirstId}', LastID='{LastId}', Pool='{Pool}']";
        }
    }
}
