using System;

namespace CaldaVex.Core.Collaboration.Model.Messages
{
    /// <summary>
    /// An item of metadata carried with a message (such as the sender's alias).
    /// </summary>
    public interface IMessageMetadata : IEquatable<IMessageMetadata>
    {
    }
}
