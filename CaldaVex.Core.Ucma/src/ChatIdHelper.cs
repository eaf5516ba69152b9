using System;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma
{
    internal static class ChatIdHelper
    {
        public static string NormalizeAndValidate(string chatId, ChatType expectedChatType)
        {
            AssertionHelper.NotNull(chatId, "chatId");

            Uri parsedUri;
            // parsedUri is set only when the result is not null; the checks below rely on that
            // before they use it.
            var deducedChatType = TryGetChatType(chatId, out parsedUri);

            if (deducedChatType == null)
            {
                throw new ArgumentException(string.Format("The chat ID '{0}' does not represent a well-formed ID.", chatId), "chatId");
            }

            if (deducedChatType != expectedChatType)
            {
                throw new ArgumentException(string.Format("The chat ID '{0}' represents a chat of type '{1}' but a chat of type '{2}' was expected.",
                                                          chatId,
                                                          deducedChatType,
                                                          expectedChatType),
                                            "chatId");
            }

            return Normalize(parsedUri.AbsoluteUri);
        }

        public static void AssertValid(string chatId, ChatType expectedChatType)
        {
            AssertionHelper.NotNull(chatId, "chatId");

            // The normalised result is thrown away; this method checks only through the exceptions
            // NormalizeAndValidate raises.
            NormalizeAndValidate(chatId, expectedChatType);
        }

        public static ChatType GetChatType(string chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");

            Uri uriDoesntMatter;
            var chatType = TryGetChatType(chatId, out uriDoesntMatter);

            if (chatType == null)
            {
                throw new ArgumentException("Could not determine type of unrecognized chat ID '" + chatId + "'.");
            }

            // The cast is valid only because the null case has already thrown above.
            return (ChatType)chatType;
        }

        public static bool IsFromDomain(string chatId, string domain)
        {
            AssertionHelper.NotNull(chatId, "chatId");
            AssertionHelper.NotNull(domain, "domain");

            Uri parsedUri;
            var chatType = TryGetChatType(chatId, out parsedUri);

            // Unparseable IDs give a null chatType, which matches none of these comparisons and so
            // reaches the throw at the end.
            if (chatType == ChatType.Private)
            {
                return chatId
                    .Substring(chatId.IndexOf("@", StringComparison.OrdinalIgnoreCase) + 1)
                    .Equals(domain, StringComparison.OrdinalIgnoreCase);
            }

            if (chatType == ChatType.Group)
            {
                return parsedUri.Host.Equals(domain, StringComparison.OrdinalIgnoreCase);
            }

            if (chatType == ChatType.Multiparty)
            {
                // Multiparty IDs have no domain to check, so they never count as being from one.
                return false;
            }

            throw new ArgumentException("Cannot determine domain of ID of unrecognized chat type '" + chatId + "'.", "chatId");
        }

        public static Uri CreateNormalizedUri(string chatId, ChatType expectedChatType)
        {
            // The ID is lowercased first and then parsed again, so the returned Uri is built from
            // the normalised text.
            return ChatIdHelper.CreateUri(ChatIdHelper.NormalizeAndValidate(chatId, expectedChatType));
        }

        public static Uri CreateUri(string chatId)
        {
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");

            Uri uri;
            var chatType = TryGetChatType(chatId, out uri);

            if (chatType == null)
            {
                // Also thrown for an absolute URI that is well formed but has an unrecognised
                // scheme.
                throw new ArgumentException("Could not create a URI from given chat ID '" + chatId + "'.");
            }

            return uri;
        }

        public static string EnsureIdHasUserProtocol(string userId)
        {
            AssertionHelper.NotNull(userId, "userId");

            if (!userId.StartsWith("sip:", StringComparison.OrdinalIgnoreCase))
            {
                return "sip:" + userId;
            }

            return userId;
        }

        public static string GenerateNormalizedMultipartyId(string conferenceUri)
        {
            AssertionHelper.NotNull(conferenceUri, "conferenceUri");
            // Only null is rejected here; the conference URI is neither parsed nor validated
            // before it is prefixed and lowercased.
            return ChatIdHelper.Normalize("ucma-multiparty:" + conferenceUri);
        }

        private static ChatType? TryGetChatType(string chatId, out Uri parsedUri)
        {
            AssertionHelper.NotNull(chatId, "chatId");

            if (!Uri.TryCreate(chatId, UriKind.Absolute, out parsedUri))
            {
                return null;
            }

            // GetLeftPart(UriPartial.Scheme) returns the scheme together with its delimiter, so
            // each case compares the scheme plus delimiter, ignoring case.
            if (parsedUri.GetLeftPart(UriPartial.Scheme).Equals("ma-chan://", StringComparison.OrdinalIgnoreCase))
            {
                return ChatType.Group;
            }

            if (parsedUri.GetLeftPart(UriPartial.Scheme).Equals("sip:", StringComparison.OrdinalIgnoreCase))
            {
                return ChatType.Private;
            }

            if (parsedUri.GetLeftPart(UriPartial.Scheme).Equals("ucma-multiparty:", StringComparison.OrdinalIgnoreCase))
            {
                return ChatType.Multiparty;
            }

            return null;
        }

        private static string Normalize(string chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");

            // ToLowerInvariant makes the result the same whatever the current culture.
            return chatId.ToLowerInvariant();
        }
    }
}
