namespace CaldaVex.Core.FrontEnd.UserServices.Model.Desktop
{
    using System;

    using Protocol.Model.Preferences;

    /// <summary>
    /// Desktop contacts with a pending-change store: FlushDelta takes the changes out, and
    /// RevertContactDelta puts back a flushed update that was not saved.
    /// </summary>
    internal interface IDesktopContactsModel : IDesktopEntitiesModel, IDisposable
    {
        /// <summary>
        /// Tests if the specified contact exists.
        /// </summary>
        /// <returns>True if the contact exists, otherwise false.</returns>
        bool ContactExists(string userId);

        /// <summary>
        /// Retrieves the current unsaved changes and clears the temporary store.
        /// </summary>
        /// <returns>An object representing the unsaved changes to the desktop contacts.</returns>
        DesktopContactsUpdate FlushDelta();

        /// <summary>
        /// Gets all the contacts from the desktop state latest data.
        /// </summary>
        /// <returns>An IEnumerable with the contacts.</returns>
        System.Collections.Generic.IEnumerable<string> GetContacts();

        /// <summary>
        /// Reverts the changes from the contact update.
        /// </summary>
        /// <param name="changes">An object representing the changes to the desktop contacts to revert.</param>
        void RevertContactDelta(DesktopContactsUpdate changes);

        /// <summary>
        /// Clears any unsaved changes present in the model.
        /// </summary>
        void RevertDelta();
    }
}
