using CaldaVex.Core.Collaboration.Model;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    /// Provides extension methods for the <see cref="ChatCapabilitySupport"/> enumeration.
    /// </summary>
    public static class ChatCapabilitySupportExtensions
    {
        /// <summary>
        /// Determines whether or not the chat capability is supported for the supplied chat type.
        /// </summary>
        /// <param name="chatCapabilitySupport">
        /// The chat capability to test.
        /// </param>
        /// <param name="chatType">
        /// The chat type.
        /// </param>
        /// <returns>
        /// <c>True</c> if the chat capability is supported for the supplied chat type, otherwise <c>false</c>.
        /// </returns>
        public static bool IsSupportedFor(this ChatCapabilitySupport chatCapabilitySupport, ChatType chatType)
        {
            // && binds tighter than ||, so each chat type is paired only with its own flag. Any
            // other ChatType returns false, and a value with neither flag is unsupported for both
            // types.
            return chatType == ChatType.Group && chatCapabilitySupport.HasFlag(ChatCapabilitySupport.Group) ||
                   chatType == ChatType.Private && chatCapabilitySupport.HasFlag(ChatCapabilitySupport.Private);
        }
    }
}
