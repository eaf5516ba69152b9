/*
 * Decides which chat-state and unread-count updates are relevant for push responses, and supplies
 * minimal push options and metadata for them. A chat-state update is relevant only when its state
 * is Incoming, and every unread-count update is relevant. All option and metadata queries return
 * empty results. Each method first validates its arguments with AssertionHelper before answering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
    internal sealed class SimpleNotificationPreferencesPolicy : INotificationPreferencesPolicy
    {
        public Boolean IsRelevantPrivateChatStateUpdateForPushResponse(PrivateChatStateUpdate privateChatStateUpdate)
        {
            AssertionHelper.NotNull(privateChatStateUpdate, "privateChatStateUpdate");

            // Any other private chat state yields false, so that update is not treated as relevant
            // for a push response.
            return privateChatStateUpdate.State == FrontEnd.UserServices.Protocol.Model.Conversation.PrivateChatState.Incoming;
        }

        public Boolean IsRelevantMultipartyChatStateUpdate(MultipartyChatStateUpdate multipartyChatStateUpdate)
        {
            AssertionHelper.NotNull(multipartyChatStateUpdate, "multipartyChatStateUpdate");

            return multipartyChatStateUpdate.State == FrontEnd.UserServices.Protocol.Model.Multiparty.MultipartyChatState.Incoming;
        }

        public Boolean IsRelevantUnreadCountUpdateForPushResponse(String conversationId, UnreadCountUpdate unreadCountUpdate)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");
            AssertionHelper.NotNull(unreadCountUpdate, "unreadCountUpdate");

            // Returns true for every update whatever the conversation or count, so even an
            // unchanged or zero count is treated as relevant.
            return true;
        }

        public PushNotificationOptionsBundle GetChatStateUpdateNotificationOptions(String conversationId)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");

            // Passes null as the bundle's first argument and an empty metadata sequence; the
            // unread-count variant below builds an identical bundle.
            return new PushNotificationOptionsBundle(null, Enumerable.Empty<AbstractMetadata>());
        }

        public PushNotificationOptionsBundle GetUnreadCountUpdatePushNotificationOptions(String conversationId,
            UnreadCountUpdate unreadCountUpdate)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");
            AssertionHelper.NotNull(unreadCountUpdate, "unreadCountUpdate");

            return new PushNotificationOptionsBundle(null, Enumerable.Empty<AbstractMetadata>());
        }

        public IEnumerable<AbstractMetadata> GetUnreadCountMetadata(String conversationId,
            UnreadCountUpdate unreadCountUpdate)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");
            AssertionHelper.NotNull(unreadCountUpdate, "unreadCountUpdate");

            // Returns an empty sequence rather than null, so callers can enumerate the result
            // without a null check.
            return Enumerable.Empty<AbstractMetadata>();
        }

        public IEnumerable<AbstractMetadata> GetPrivateChatStateMetadata(String conversationId,
            PrivateChatStateUpdate privateChatStateUpdate)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");
            AssertionHelper.NotNull(privateChatStateUpdate, "privateChatStateUpdate");

            return Enumerable.Empty<AbstractMetadata>();
        }

        public IEnumerable<AbstractMetadata> GetMultipartyChatStateMetadata(String conversationId,
            MultipartyChatStateUpdate multipartyChatStateUpdate)
        {
            // Unlike the sibling methods, this one uses NotNullOrEmpty, so an empty conversation
            // ID is rejected here while the private-chat and unread-count metadata methods accept
            // it.
            AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");
            AssertionHelper.NotNull(multipartyChatStateUpdate, "multipartyChatStateUpdate");

            return Enumerable.Empty<AbstractMetadata>();
        }
    }
}
