/*
 * Holds one IsAuditorium flag as group metadata. Two instances are equal only when both are
 * GroupModeMetadata with the same flag.
 */
namespace CaldaVex.Core.Collaboration.Model.Groups
{
    public sealed class GroupModeMetadata : IGroupMetadata
    {
        public GroupModeMetadata(bool isAuditorium)
        {
            IsAuditorium = isAuditorium;
        }

        public bool IsAuditorium { get; }

        public bool Equals(IGroupMetadata other)
        {
            GroupModeMetadata groupModeMetadata = other as GroupModeMetadata;
            return groupModeMetadata != null && IsAuditorium.Equals(groupModeMetadata.IsAuditorium);
        }

        public override bool Equals(object obj)
        {
            GroupModeMetadata groupModeMetadata = obj as GroupModeMetadata;
            // Any other type becomes null, so it never equals this instance even when its own flag
            // matches.
            return this.Equals(groupModeMetadata);
        }

        public override int GetHashCode()
        {
            return IsAuditorium.GetHashCode();
        }

        public override string ToString()
        {
            return $"[Group Mode Metadata: IsAuditorium='{IsAuditorium}']";
        }
    }
}
