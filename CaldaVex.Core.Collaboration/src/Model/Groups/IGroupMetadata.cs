using System;

namespace CaldaVex.Core.Collaboration.Model.Groups
{
    /// <summary>
    /// An item of metadata about a group (name, topic, description, ...) or about the local
    /// user's preference for a group.
    /// </summary>
    public interface IGroupMetadata : IEquatable<IGroupMetadata>
    {
    }
}
