using System;

namespace CaldaVex.Core.Collaboration.Model.Messages
{
    /// <summary>
    /// One part of a message body (plain text, a hyperlink, an emoji, a file, ...). Parts are
    /// compared by value, so two bodies with the same parts in the same order are equal.
    /// </summary>
    public interface IMessagePart : IEquatable<IMessagePart>
    {
    }
}
