/*
 * Decides whether private chat, multiparty chat and unread count updates are relevant, and
 * supplies push notification options and metadata for a conversation. The Is methods answer
 * relevance, and the Get methods build the options bundle or the metadata sequence for the given
 * conversation id.
 */
using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Preferences
{
    internal interface INotificationPreferencesPolicy
    {
        bool IsRelevantPrivateChatStateUpdateForPushResponse(PrivateChatStateUpdate privateChatStateUpdate);

        bool IsRelevantMultipartyChatStateUpdate(MultipartyChatStateUpdate multipartyChatStateUpdate);

        /// <summary>
        /// Takes the conversation id as well as the update, so the answer is given per
        /// conversation.
        /// </summary>
        bool IsRelevantUnreadCountUpdateForPushResponse(string conversationId, UnreadCountUpdate unreadCountUpdate);

        PushNotificationOptionsBundle GetChatStateUpdateNotificationOptions(string conversationId);

        PushNotificationOptionsBundle GetUnreadCountUpdatePushNotificationOptions(string conversationId, UnreadCountUpdate unreadCountUpdate);

        IEnumerable<AbstractMetadata> GetUnreadCountMetadata(string conversationId, UnreadCountUpdate unreadCountUpdate);

        IEnumerable<AbstractMetadata> GetPrivateChatStateMetadata(string conversationId, PrivateChatStateUpdate privateChatStateUpdate);

        IEnumerable<AbstractMetadata> GetMultipartyChatStateMetadata(string conversationId, MultipartyChatStateUpdate multipartyChatStateUpdate);
    }
}
