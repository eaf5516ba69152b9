/*
 * Declares a message part with display text, equatable to other parts.
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public interface IWrappedMessagePart : IEquatable<IWrappedMessagePart>
    {
        string DisplayText { get; }
    }
}
