using System;
using System.Linq;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Desktop
{
    /// <summary>
    /// Provides a default implementation of <see cref="IDesktopContactsModel"/> which has been
    /// disabled when no such model exists.
    /// </summary>
    internal sealed class DisabledDesktopContactsModel : IDesktopContactsModel
    {
        /// <summary>
        /// Stores a static empty update that can be used in lieu of creating new instances.
        /// </summary>
        private static readonly Protocol.Model.Preferences.DesktopContactsUpdate DesktopContactsUpdate =
            new Protocol.Model.Preferences.DesktopContactsUpdate(Enumerable.Empty<String>(),
                Enumerable.Empty<String>());

        /// <summary>
        /// Event signalled when the delta for the model has been updated to reflect changes to
        /// the model.
        /// </summary>
        public event EventHandler<EventArgs> DeltaChanged
        {
            // Handlers are dropped on purpose because this model has no delta and so never raises
            // the event.
            add { }
            remove { }
        }

        /// <summary>
        /// Disposes any resources associated with this instance.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Represents whether a desktop contact exists in the collection with the specified user ID.
        /// </summary>
        /// <param name="userId">The unique user identifier to query for.</param>
        /// <returns>Always <see langword="false"/>.</returns>
        public bool ContactExists(String userId)
        {
            // Reports no desktop contacts at all, whatever user ID is passed.
            return false;
        }

        /// <summary>
        /// Retrieves the changes to the desktop contacts model.
        /// </summary>
        /// <returns>An empty <see cref="Protocol.Model.Preferences.DesktopContactsUpdate"/>.</returns>
        public Protocol.Model.Preferences.DesktopContactsUpdate FlushDelta()
        {
            // One shared empty update is handed out to every caller, so consumers must not try to
            // change it.
            return DesktopContactsUpdate;
        }

        /// <summary>
        /// Retrieves the contacts known to the desktop contacts model.
        /// </summary>
        /// <returns>An empty <see cref="System.Collections.Generic.IEnumerable{String}"/> of <see cref="String"/>s .</returns>
        public System.Collections.Generic.IEnumerable<String> GetContacts()
        {
            // Always empty, which matches ContactExists returning false for every ID.
            return Enumerable.Empty<String>();
        }

        /// <summary>
        /// Reverts the delta.
        /// </summary>
        public void RevertContactDelta(Protocol.Model.Preferences.DesktopContactsUpdate changes)
        {
        }

        /// <summary>
        /// Reverts the delta.
        /// </summary>
        public void RevertDelta()
        {
        }
    }
}
