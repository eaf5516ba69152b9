/*
 * Creates a private conversation archiver for one remote user id, with a string resolver that
 * supplies that user's display name.
 */
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    public interface IPrivateConversationArchiverFactory
    {
        IPrivateConversationArchiver CreatePrivateConversationArchiver(string remoteUserId, IDependencyResolver<string> remoteUserDisplayNameResolver);
    }
}
