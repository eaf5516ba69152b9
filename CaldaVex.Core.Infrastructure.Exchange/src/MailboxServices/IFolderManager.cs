using System.Threading.Tasks;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Wcf;
using CaldaVex.Core.Infrastructure.Exchange.Ews;

namespace CaldaVex.Core.Infrastructure.Exchange.MailboxServices
{
    /// <summary>
    /// Manages oopertions related to folders.
    /// </summary>
    internal interface IFolderManager
    {
        /// <summary>
        /// Gets the ID of the folder being managed.
        /// </summary>
        IWrappedFolderId FolderId { get; }

        /// <summary>
        /// Check that the folder this executor is operating on exists in the Conversation History Folder, and if it does not exist then creates it.
        /// </summary>
        Task EnsureFolderExistsAsync();
    }
}
