namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Collaboration.Model.Preferences;
    using Protocol.Model.Preferences;

    /// <summary>
    /// An in-memory representation of the user's stored preferences.
    internal interface IFoldersModel : IDisposable
    {
        /// <summary>
        /// Occurs when the current folders changes.
        event EventHandler<EventArgs> FoldersChanged;

        /// <summary>
        /// Gets the folders currently stored for the user.
        IEnumerable<Folder> Folders { get; }

        /// <summary>
        /// Initializes the folders model with the specified model. Required to initialise by mapping group and contact models into folders.
        /// <param name="dockStructure">The dock structure used to initialize the folders model.</param>
        void InitializeDockStructure(IDockStructure dockStructure);

        /// <summary>
        /// Saves any pending unsaved preferences to the remote data store.
        /// <returns>A Task to be awaited on.</returns>
        Task SavePendingUpdatesAsync();

        /// <summary>
        /// Changes the folders that are stored.
        /// <param name="folders">The new folders to store.</param>
        void SetFolders(IEnumerable<Folder> folders);
    }
}
