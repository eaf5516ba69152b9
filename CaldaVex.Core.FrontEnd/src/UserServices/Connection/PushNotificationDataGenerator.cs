using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection
{
    /// <summary>
    /// Turns a push response into the data of a notification: its type name and its values as strings (which every
    /// push service carries), with the unread message metadata as <c>chatName</c>, <c>senderName</c> and <c>snippet</c>.
    /// </summary>
    internal sealed class PushNotificationDataGenerator : IPushResponseVisitor<IDictionary<string, object>>
    {
        /// <summary>
        /// The single instance of the stateless generator.
        /// </summary>
        public static readonly PushNotificationDataGenerator Instance = new PushNotificationDataGenerator();

        /// <inheritdoc />
        public IDictionary<string, object> Visit(ErrorResponse errorResponse)
        {
            return new Dictionary<string, object>
            {
                { "type", nameof(ErrorResponse) },
                { "error", errorResponse.Error },
                { "description", errorResponse.Description },
                { "destination", errorResponse.Destination },
                { "messages", string.Join("\n", errorResponse.Messages ?? Enumerable.Empty<string>()) }
            };
        }

        /// <inheritdoc />
        public IDictionary<string, object> Visit(PrivateChatStateUpdatePushResponse privateChatStateUpdatePushResponseNew)
        {
            var response = privateChatStateUpdatePushResponseNew;
            return Create(nameof(PrivateChatStateUpdatePushResponse), response.GlobalUnreadCount, response.ChatId, response.Metadata, "state", response.State.ToString());
        }

        /// <inheritdoc />
        public IDictionary<string, object> Visit(MultipartyChatStateUpdatePushResponse multipartyChatStateUpdatePushResponseNew)
        {
            var response = multipartyChatStateUpdatePushResponseNew;
            return Create(nameof(MultipartyChatStateUpdatePushResponse), response.GlobalUnreadCount, response.ChatId, response.Metadata, "state", response.State.ToString());
        }

        /// <inheritdoc />
        public IDictionary<string, object> Visit(UnreadCountPushResponse unreadCountPushResponse)
        {
            var response = unreadCountPushResponse;
            var data = Create(nameof(UnreadCountPushResponse), response.GlobalUnreadCount, response.ChatId, response.Metadata, "chatType", response.ChatType.ToString());
            if (response.UnreadCountUpdate != null)
            {
                data["unreadCount"] = response.UnreadCountUpdate.UnreadCount.ToString(CultureInfo.InvariantCulture);
            }

            return data;
        }

        private static Dictionary<string, object> Create(string type, int globalUnreadCount, string chatId, IEnumerable<IUnreadMessageMetadata> metadata, string stateName, string state)
        {
            var data = new Dictionary<string, object>
            {
                { "type", type },
                { "globalUnreadCount", globalUnreadCount.ToString(CultureInfo.InvariantCulture) },
                { "chatId", chatId },
                { stateName, state }
            };
            foreach (var item in metadata ?? Enumerable.Empty<IUnreadMessageMetadata>())
            {
                switch (item)
                {
                    case ChatNameMessageMetadata chatName:
                        data["chatName"] = chatName.ChatName;
                        break;
                    case SenderNameMessageMetadata senderName:
                        data["senderName"] = senderName.SenderName;
                        break;
                    case MessageSnippetMessageMetadata snippet:
                        data["snippet"] = snippet.Snippet;
                        break;
                }
            }

            return data;
        }
    }
}
