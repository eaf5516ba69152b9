using System;

namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    /// <summary>
    /// An item of metadata about the local user's preference for a contact (such as its display name).
    /// </summary>
    public interface IContactMetadata : IEquatable<IContactMetadata>
    {
    }
}
