using System;

namespace CaldaVex.Core.Collaboration.Model.Groups
{
    /// <summary>
    /// Identifies a version of the local user's group aliases; later versions compare greater.
    /// </summary>
    public interface ILocalUserGroupAliasId : IEquatable<ILocalUserGroupAliasId>, IComparable<ILocalUserGroupAliasId>
    {
    }
}
