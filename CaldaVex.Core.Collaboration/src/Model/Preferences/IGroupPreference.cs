/*
 * Holds the group metadata kept under a group preference id.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Groups;

namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    public interface IGroupPreference
    {
        string Id { get; }

        IEnumerable<IGroupMetadata> Metadata { get; }
    }
}
