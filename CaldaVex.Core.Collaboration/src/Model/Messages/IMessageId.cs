using System;

namespace CaldaVex.Core.Collaboration.Model.Messages
{
    /// <summary>
    /// Identifies a message within its chat. IDs are compared by value and ordered, so messages
    /// with the same timestamp still sort in a repeatable order.
    /// </summary>
    public interface IMessageId : IEquatable<IMessageId>, IComparable<IMessageId>
    {
    }
}
