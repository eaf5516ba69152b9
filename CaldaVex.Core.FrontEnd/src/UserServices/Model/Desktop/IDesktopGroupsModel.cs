namespace CaldaVex.Core.FrontEnd.UserServices.Model.Desktop
{
    using System;
    using System.Collections.Generic;

    using Protocol.Model.Preferences;

    /// <summary>
    /// Desktop groups with a pending-change store. FlushDelta returns null when nothing changed, so
    /// callers must check for null before saving.
    /// </summary>
    internal interface IDesktopGroupsModel : IDesktopEntitiesModel, IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether the desktop groups model is being synced with the groups model.
        bool IsSynchronizing { get; }

        /// <summary>
        /// Retrieves the current unsaved changes and clears the temporary store.
        /// </summary>
        /// <returns>A collection of groups representing the unsaved changes to the desktop groups. This will return null if there were no unsaved changes.</returns>
        IEnumerable<DesktopGroup> FlushDelta();

        /// <summary>
        /// Gets the groups from the desktop state latest data.
        /// </summary>
        IEnumerable<DesktopGroup> GetGroups();

        /// <summary>
        /// Discards any unsaved changes present in the model.
        /// </summary>
        void RevertDelta();

        /// <summary>
        /// Restores the desktop state of the model with the current user groups.
        /// </summary>
        void Synchronize();
    }
}
