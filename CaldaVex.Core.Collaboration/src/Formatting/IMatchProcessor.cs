/*
 * Turns one match of any type into a sequence of message parts.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.Collaboration.Formatting
{
    public interface IMatchProcessor<in TMatch>
    {
        IEnumerable<Model.Messages.IMessagePart> ProcessMatch(TMatch match);
    }
}
