/*
 * Declares per-chat-type limits on story length, story title length and message length, and the
 * measurement of a message's length for a chat type.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma
{
    public interface IMessageLengthLimitManager
    {
        MaxMessageLengthDescriptor GetMaxStoryLength( ChatType chatType );

        int GetMaxStoryTitleLength( ChatType chatType );

        MaxMessageLengthDescriptor GetMaxMessageLength( ChatType chatType );

        int GetMessageLength( ChatType chatType, MessageData messageContent );
    }
}
