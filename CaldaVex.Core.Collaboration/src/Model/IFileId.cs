using System;

namespace CaldaVex.Core.Collaboration.Model
{
    /// <summary>
    /// Identifies a file transferred in a chat; compared by value.
    /// </summary>
    public interface IFileId : IEquatable<IFileId>
    {
    }
}
