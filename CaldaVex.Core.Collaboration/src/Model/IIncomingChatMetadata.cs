using System;

namespace CaldaVex.Core.Collaboration.Model
{
    /// <summary>
    /// An item of metadata describing an incoming chat (its display name, its first message, ...).
    /// </summary>
    public interface IIncomingChatMetadata : IEquatable<IIncomingChatMetadata>
    {
    }
}
