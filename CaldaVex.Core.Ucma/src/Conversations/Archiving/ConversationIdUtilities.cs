/*
 * Creates conversation IDs as the Base64 text of conversation index bytes. It derives a follow-on
 * ID by decoding an existing ID, extending its index, and re-encoding the result. The input is
 * returned unchanged when it is not Base64, when its bytes are not a valid index, or when
 * derivation throws an ArgumentException.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Infrastructure.Exchange.MailboxServices;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    internal sealed class ConversationIdUtilities : IConversationIdUtilities
    {
        /// <summary>
        /// Accepts only Base64 alphabet characters followed by up to three '=' characters. The
        /// length check in IsBase64 supplies the rest of the format test.
        /// </summary>
        private static readonly Regex IsBase64Regex = new Regex(@"^[a-zA-Z0-9\+/]*={0,3}$", RegexOptions.Compiled);

        private readonly IConversationIndexUtilities conversationIndexUtilities;

        public ConversationIdUtilities(IConversationIndexUtilities conversationIndexUtilities)
        {
            AssertionHelper.NotNull(conversationIndexUtilities, "conversationIndexUtilities");
            this.conversationIndexUtilities = conversationIndexUtilities;
        }

        public string CreateConversationId()
        {
            return Convert.ToBase64String(this.conversationIndexUtilities.CreateConversationIndex().ToArray());
        }

        /// <summary>
        /// A derived ID is never an error. Anything that cannot be extended comes back as the
        /// identity, so callers always get a usable ID.
        /// </summary>
        public string GetDerivedConversationId(string conversationId)
        {
            if (!IsBase64(conversationId))
            {
                Logger.Verbose("Getting a derived conversation ID from conversation ID '{0}' by returning the identity as it does not represent a derivable conversation ID.", conversationId);
                return conversationId;
            }
            // This decode only runs after IsBase64 has checked the length and the characters.
            byte[] conversationIdBytes = Convert.FromBase64String(conversationId);
            if (!conversationIndexUtilities.IsConversationIndexValid(conversationIdBytes))
            {
                Logger.Verbose("Getting a derived conversation ID for conversation ID '{0}' by returning the identity as it does not represent a valid derivable conversation ID.", conversationId);
                return conversationId;
            }
            try
            {
                // The derived index is encoded the same way as in CreateConversationId, so derived
                // IDs can be derived again.
                return
                    Convert.ToBase64String(this.conversationIndexUtilities.CreateDerivedConversationIndex(conversationIdBytes).ToArray());
            }
            catch (ArgumentException exception)
            {
                Logger.Verbose("Getting a derived conversation ID for conversation ID '{0}' by returning the identity as it could not be derived. See the exception for details.", exception,
                    conversationId);
            }
            return conversationId;
        }

        /// <summary>
        /// A null value fails the assertion. Otherwise the trimmed text must have a length that is
        /// a multiple of four and match the pattern: "abc=" passes and "abc" fails.
        /// </summary>
        private static bool IsBase64(string value)
        {
            AssertionHelper.NotNull(value, "value");

            value = value.Trim();
            return (value.Length % 4 == 0) && IsBase64Regex.IsMatch(value);
        }
    }
}
