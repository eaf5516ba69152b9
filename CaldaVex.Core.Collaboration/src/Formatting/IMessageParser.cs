/*
 * Splits a raw message string into a sequence of message parts.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Collaboration.Formatting
{
    public interface IMessageParser
    {
        IEnumerable<IMessagePart> Parse(string message);
    }
}
