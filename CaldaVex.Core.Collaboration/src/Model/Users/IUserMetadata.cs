using System;
using CaldaVex.Core.Common;

namespace CaldaVex.Core.Collaboration.Model.Users
{
    /// <summary>
    /// An item of metadata about a user (display name, presence, photo, ...). Equals compares
    /// type and state; TypeEquals compares only the type, i.e. whether two items describe the
    /// same kind of change.
    /// </summary>
    public interface IUserMetadata : IEquatable<IUserMetadata>, ITypeEquatable<IUserMetadata>
    {
    }
}
