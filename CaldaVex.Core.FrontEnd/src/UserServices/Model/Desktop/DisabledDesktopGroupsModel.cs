using System;
using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Desktop
{
    /// <summary>
    /// Provides a default implementation of <see cref="IDesktopGroupsModel"/> which has been
    /// disabled when no such model exists.
    /// </summary>
    internal sealed class DisabledDesktopGroupsModel : IDesktopGroupsModel
    {
        /// <summary>
        /// Event signalled when the delta for the model has been updated to reflect changes to
        /// the model.
        /// </summary>
        public event EventHandler<EventArgs> DeltaChanged
        {
            // Subscriptions are ignored because this model never changes and so has nothing to
            // report.
            add { }
            remove { }
        }

        /// <summary>
        /// Indicates whether the model is synchronizing with the desktop groups preferences. This
        /// may be fetching the desktop groups or saving local changes.
        /// </summary>
        public bool IsSynchronizing => false;

        /// <summary>
        /// Disposes any resources associated with this instance.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Retrieves the collection of changes from the desktop groups model.
        /// </summary>
        /// <returns>An empty collection of <see cref="DesktopGroup"/>'s.</returns>
        public IEnumerable<DesktopGroup> FlushDelta()
        {
            // A new empty list on each call, so a caller that changes it does not affect later
            // calls.
            return new List<DesktopGroup>();
        }

        /// <summary>
        /// Retrieves the groups known to the desktop groups model.
        /// </summary>
        /// <returns>An <see cref="IEnumerable{T}"/> of <see cref="DesktopGroup"/>s .</returns>
        public IEnumerable<DesktopGroup> GetGroups()
        {
            return new List<DesktopGroup>();
        }

        /// <summary>
        /// Reverts the delta.
        /// </summary>
        public void RevertDelta()
        {
        }

        /// <summary>
        /// Synchronizes with with the remote and updates the current state.
        /// </summary>
        public void Synchronize()
        {
        }
    }
}
