/*
 * Takes a sequence of message parts and returns a trimmed sequence of parts.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Collaboration.Formatting
{
    public interface IMessageTrimmer
    {
        IEnumerable<IMessagePart> Trim(IEnumerable<IMessagePart> messageParts);
    }
}
