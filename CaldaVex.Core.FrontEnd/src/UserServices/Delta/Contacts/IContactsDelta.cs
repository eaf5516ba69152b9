using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Contacts
{
    /// <summary>
    /// Signals contact list changes only. It has no flush or revert, so the consumer must read the
    /// contacts model itself when this fires.
    /// </summary>
    internal interface IContactsDelta : IDisposable
    {
        /// <summary>
        /// Used when the group collection changes in some way. 
        /// This includes the collection being cleared when down-syncing with BlackBerry Connect.
        /// If this is fired and no groups are downsynced it's because Presence Service doesn't (yet)
        /// support state down-sync.
        /// </summary>
        event EventHandler<EventArgs> DeltaChanged;
    }
}
