/*
 * Breaks a plain-text message part into a sequence of further message parts.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Collaboration.Formatting
{
    public interface IMessagePartParser
    {
        IEnumerable<IMessagePart> Parse(PlainTextMessagePart messagePart);
    }
}
