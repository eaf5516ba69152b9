using System;

namespace CaldaVex.Core.Collaboration.Model.Messages
{
    /// <summary>
    /// Identifies a chat request (such as an incoming private chat request); compared by value.
    /// </summary>
    public interface IRequestId : IEquatable<IRequestId>
    {
    }
}
