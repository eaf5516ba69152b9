/*
 * Makes the static ChatIdHelper usable through the IChatIdHelper interface by forwarding each call
 * unchanged, so callers can depend on an instance. The two URL checks at the end are its own
 * logic.
 */
using System;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.SkypeForBusiness;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Strongly-typed wrapper for ChatIdHelper.
    /// </summary>
    public sealed class WrappedChatIdHelper : IChatIdHelper
    {
        public string NormalizeAndValidate(string chatId, ChatType expectedChatType)
        {
            return ChatIdHelper.NormalizeAndValidate(chatId, expectedChatType);
        }

        public void AssertValid(string chatId, ChatType expectedChatType)
        {
            ChatIdHelper.AssertValid(chatId, expectedChatType);
        }

        public ChatType GetChatType(string chatId)
        {
            return ChatIdHelper.GetChatType(chatId);
        }

        public bool IsFromDomain(string chatId, string domain)
        {
            return ChatIdHelper.IsFromDomain(chatId, domain);
        }

        public Uri CreateNormalizedUri(string chatId, ChatType expectedChatType)
        {
            return ChatIdHelper.CreateNormalizedUri(chatId, expectedChatType);
        }

        public Uri CreateUri(string chatId)
        {
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");

            // ChatIdHelper.CreateUri applies the same null-or-empty check, so both reject ""
            // before any parsing.
            return ChatIdHelper.CreateUri(chatId);
        }

        public string EnsureIdHasUserProtocol(string userId)
        {
            return ChatIdHelper.EnsureIdHasUserProtocol(userId);
        }

        public string GenerateNormalizedMultipartyId(string conferenceUri)
        {
            return ChatIdHelper.GenerateNormalizedMultipartyId(conferenceUri);
        }

        public bool IsUrlForGroupLinkMessagePart(string url)
        {
            AssertionHelper.NotNull(url, "url");

            return url.StartsWith(@"ma-chan://", StringComparison.Ordinal);
        }

        public bool IsUrlForUserLinkMessagePart(string url)
        {
            AssertionHelper.NotNull(url, "url");

            return url.StartsWith(@"sip:", StringComparison.Ordinal);
        }
    }
}
