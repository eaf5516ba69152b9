namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    using System.Collections.Generic;

    using Collaboration.Model.Preferences;

    using Groups;
    using Contacts;
    using Protocol.Model.Preferences;

    /// <summary>
    /// Converts between the stored folder list and the collaboration dock structure in both
    /// directions.
    /// </summary>
    internal interface IFolderStructureUtilities
    {
        /// <summary>
        /// Maps a collection of folders to a collaboration <see cref="IDockStructure"/>.
        /// <param name="folders">The collection of folders to be mapped into a dock structure.</param>
        /// <param name="chatTypeResolver">The chat type resolver used to resolve chat types.</param>
        /// <param name="groups">Collection of groups for the current user.</param>
        /// <param name="contacts">Collection of contacts including contact chats for the user.</param>
        /// <returns>Returns a valid dock structure collaboration folders.</returns>
        IDockStructure GetDockStructureFromFolders(IEnumerable<Folder> folders, IChatTypeResolver chatTypeResolver, IGroupModelCollection groups, IContactsModel contacts);

        /// <summary>
        /// Maps a dock structure to a collection of folders.
        /// <param name="dockStructure">The dock structure to be mapped into a collection of folders.</param>
        /// <returns>Returns a valid collection of folders.</returns>
        IEnumerable<Folder> GetFoldersFromDockStructure(IDockStructure dockStructure);
    }
}
