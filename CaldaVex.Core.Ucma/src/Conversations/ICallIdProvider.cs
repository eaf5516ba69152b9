using System.Diagnostics.CodeAnalysis;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Conversations
{
    /// <summary>
    /// Creates and checks call IDs. Two users in the same call must get the same ID, and each call
    /// in a conversation must get its own. The alphanumeric rule stated for AssertCallIdValid also
    /// applies to IDs that CreateCallId returns.
    /// </summary>
    internal interface ICallIdProvider
    {
        /// <summary>
        /// Create a new identifier to represent a call or media session in a conversation. In the SFB public API v1.
        /// </summary>
        /// <returns>The identifier.</returns>
        /// <remarks>
        /// The ID must be unique for each call created within the same conversation, and must always return the same value for the same two or more SFB users participating in the call.
        /// 
        /// This method wraps the call to Conversation.ConversationSettings.GetNextUniversalId and Logging http://msdn.microsoft.com/en-us/library/dn630401.aspx and http://msdn.microsoft.com/en-us/library/dn475950.aspx for complete details.
        /// </remarks>
        string CreateCallId();

        /// <summary>
        /// Validates the given call ID.
        /// </summary>
        /// <param name="callId">The call ID to validate.</param>
        /// <remarks>
        /// Valid call IDs must be non-null, non-whitespace, and consist only of alphanumeric characters.
        /// </remarks>
        void AssertCallIdValid( string callId );
    }
}
