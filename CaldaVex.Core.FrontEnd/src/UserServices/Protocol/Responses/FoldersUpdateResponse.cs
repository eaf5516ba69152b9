using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses
{
    /// <summary>
    /// A <see cref="IPersistentResponse"/> for indicating that the folder list has been updated.
    /// </summary>
    public sealed class FoldersUpdateResponse : IPersistentResponse
    {
        /// <summary>
        /// Creates a new <see cref="FoldersUpdateResponse"/> with the specified parameters.
        /// </summary>
        /// <param name="folders">The updated folders.</param>
        public FoldersUpdateResponse(IEnumerable<Folder> folders)
        {
            AssertionHelper.NotNull(folders, nameof(folders));
            // The sequence is stored as given, so a lazy sequence is evaluated each time Folders
            // is enumerated.
            this.Folders = folders;
        }

        /// <summary>
        /// Gets the updated folders.
        /// </summary>
        public IEnumerable<Folder> Folders { get; }
    }
}
