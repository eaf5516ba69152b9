using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    /// <summary>
    /// Provides a trash can to bin archivers. It empties them in the background, which in turn frees up all file handles.
    /// In environments where the PC sleeps/hibernates, this becomes critical as leaving file handles open
    /// means when the PC wakes up, due to OneDrive starting, Lync will be blocked.
    ///
    /// From a user's perspective, they will see that the file is still open. If they sync, they will see that the files have indeed synced
    /// as their local file handle was open, appending a few more messages before closing the file.
    /// </summary>
    public interface IConversationArchiverTrashCan
    {
        /// <summary>
        /// The archiver is filed under the remote user's id, so that EmptyAsync for that user can
        /// find it later.
        /// </summary>
        void BinArchiver(string remoteUserId, IConversationArchiver archiver);

        /// <summary>
        /// Empties only the archivers binned for this remote user.
        /// </summary>
        Task EmptyAsync(string remoteUserId);

        /// <summary>
        /// Empties every binned archiver, for example before the machine sleeps.
        /// </summary>
        Task EmptyAllAsync();
    }
}
