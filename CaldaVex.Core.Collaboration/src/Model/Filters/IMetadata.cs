using System;

namespace CaldaVex.Core.Collaboration.Model.Filters
{
    /// <summary>
    /// An item of metadata about a filter (disabled, expert mode, user defined, ...).
    /// </summary>
    public interface IMetadata : IEquatable<IMetadata>
    {
    }
}
