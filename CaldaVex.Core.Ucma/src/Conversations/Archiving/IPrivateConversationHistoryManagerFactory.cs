using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    /// <summary>
    /// Provides a factory for recent conversation history managers.
    /// </summary>
    public interface IPrivateConversationHistoryManagerFactory
    {
        /// <summary>
        /// Creates a conversation history manager for a conversation item.
        /// </summary>
        /// <param name="remoteUserId">The remote user id to create a recent conversation history manager for.</param>
        /// <param name="remoteUserDisplayNameDependencyResolver">The remote user display name resolver.</param>
        IPrivateConversationHistoryManager CreatePrivateConversationHistoryManager(string remoteUserId, IDependencyResolver<string> remoteUserDisplayNameDependencyResolver);
    }
}
