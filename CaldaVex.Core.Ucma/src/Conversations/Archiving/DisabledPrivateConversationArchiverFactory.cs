/*
 * Provides the disabled side of private-conversation archiving. The factory checks its arguments
 * and then returns a new no-op archiver, and the trash can accepts archivers and empties nothing.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using System.Threading.Tasks;
    using Common.Runtime;
    using Common.Utilities;

    internal sealed class DisabledPrivateConversationArchiverFactory : IPrivateConversationArchiverFactory
    {
        #region interface implementations

        public IPrivateConversationArchiver CreatePrivateConversationArchiver(string remoteUserId, IDependencyResolver<string> remoteUserDisplayNameResolver)
        {
            AssertionHelper.NotNullOrEmpty(remoteUserId, "remoteUserId");
            AssertionHelper.NotNull(remoteUserDisplayNameResolver, "remoteUserDisplayNameResolver");

            return new DisabledPrivateConversationArchiver();
        }

        #endregion
    }

    internal class DisabledConversationArchiverTrashCan : IConversationArchiverTrashCan
    {
        #region interface implementations

        /// <summary>
        /// The archiver is ignored: it is neither kept nor disposed here, so whatever the caller
        /// does with it afterwards is unaffected.
        /// </summary>
        public void BinArchiver(string remoteUserId, IConversationArchiver archiver)
        {
        }

        public Task EmptyAsync(string remoteUserId)
        {
            return Task.CompletedTask;
        }

        public Task EmptyAllAsync()
        {
            return Task.CompletedTask;
        }


        #endregion
    }
}
