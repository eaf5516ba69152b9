/*
 * Loader used when history retrieval is switched off; every request fails.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Collaboration.Model.Messages;

    internal sealed class DisabledPrivateConversationHistoryLoader : IPrivateConversationHistoryLoader
    {
        #region interface implementations

        /// <summary>
        /// Not async, so the NotSupportedException is thrown at call time rather than stored in a
        /// returned task.
        /// </summary>
        public Task<IEnumerable<IMessage>> GetRecentConversationHistoryAsync(int messageCount)
        {
            throw new NotSupportedException($"Cannot get '{messageCount}' in recent conversation history as getting recent conversation history is not supported.");
        }

        #endregion
    }
}
