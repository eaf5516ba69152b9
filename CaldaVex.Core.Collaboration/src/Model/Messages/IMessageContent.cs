using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Collaboration.Model.Messages
{
    /// <summary>
    /// The content of a message: its body as an ordered sequence of parts and whether it is an alert.
    /// </summary>
    public interface IMessageContent : IEquatable<IMessageContent>
    {
        /// <summary>
        /// The parts of the body, in order; never null, may be empty.
        /// </summary>
        IEnumerable<IMessagePart> Body { get; }

        /// <summary>
        /// true if the message is an alert (high importance); otherwise, false.
        /// </summary>
        bool IsAlert { get; }
    }
}
