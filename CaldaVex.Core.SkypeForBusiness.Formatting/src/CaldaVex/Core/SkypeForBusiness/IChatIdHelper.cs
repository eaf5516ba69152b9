/*
 * Declares the chat-identifier operations the formatting code can depend on. These cover
 * normalizing and validating an id against an expected ChatType, reading its type or domain,
 * building Uri values and user or multiparty ids, and classifying link URLs for group and user
 * message parts.
 */
using CaldaVex.Core.Collaboration.Model;
using System;

namespace CaldaVex.Core.SkypeForBusiness
{
    public interface IChatIdHelper
    {
        string NormalizeAndValidate(string chatId, ChatType expectedChatType);
        void AssertValid(string chatId, ChatType expectedChatType);
        ChatType GetChatType(string chatId);
        bool IsFromDomain(string chatId, string domain);
        Uri CreateNormalizedUri(string chatId, ChatType expectedChatType);
        Uri CreateUri(string chatId);
        string EnsureIdHasUserProtocol(string userId);
        string GenerateNormalizedMultipartyId(string conferenceUri);

        bool IsUrlForGroupLinkMessagePart(string url);
        bool IsUrlForUserLinkMessagePart(string url);
    }
}
