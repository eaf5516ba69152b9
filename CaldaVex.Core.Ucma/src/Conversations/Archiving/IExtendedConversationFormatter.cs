using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    /// <summary>
    /// Provides a conversation formatter that takes a previously formatted conversation and formats it using additional messages.
    /// </summary>
    internal interface IExtendedConversationFormatter
    {
        /// <summary>
        /// Returns the existing formatted text with the new messages added to it.
        /// </summary>
        string Format(IEnumerable<IMessage> messages, IDictionary<string, UserInfo> participantsInfo, string existingFormattedConversation);
    }
}
