/*
 * Renders a sequence of messages to a single string, using a string-keyed dictionary of UserInfo
 * for participant details.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    internal interface IConversationFormatter
    {
        string Format(IEnumerable<IMessage> messages, IDictionary<string, UserInfo> participantsInfo);
    }
}
