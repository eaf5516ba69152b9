using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    /// <summary>
    /// Provides functionality to read a conversation-item xml file and return a substext of its
    /// messages as messages that have not had their sequence number assigned.
    /// </summary>
    internal interface IConversationItemXmlRecentConversationReader
    {
        /// <summary>
        /// The ordering-id provider gives the returned messages their order, since they come back
        /// without a sequence number.
        /// </summary>
        IEnumerable<ArchivedMessage> ReadMessages(string conversationItemXml, IOrderingIdProvider messageOrderingIdProvider);
    }
}
