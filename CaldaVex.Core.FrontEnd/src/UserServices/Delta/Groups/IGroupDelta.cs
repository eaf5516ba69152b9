using System;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Groups
{
    /// <summary>
    /// Tracks changes to one group. Flushing can be limited to chosen update types; the overload
    /// without arguments covers every type.
    /// </summary>
    internal interface IGroupDelta : IDisposable
    {
        /// <summary>
        /// Raised when the group model changes, so a flush can be scheduled.
        /// </summary>
        event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <summary>
        /// Revert all changes made to the group since the last call to Revert, or if Revert has never been called since any
        /// changes ever happened.
        /// </summary>
        void Revert();

        /// <summary>
        /// Do a vertical revert of the group based on an <see cref= "AbstractGroupUpdate"/> list that is reflected by Presence.
        /// </summary>
        /// <param name="groupUpdates">The <see cref="AbstractGroupUpdate"/> update list used to sync the local data with what Presence service reflects</param>
        void Revert(IEnumerable<Protocol.Model.Groups.AbstractGroupUpdate> groupUpdates);

        /// <summary>
        /// Get any changes that need to be made to the group since the last call to Flush that still differ from last call to Revert, then call Revert.
        /// The entire <see cref="Groups.GroupUpdateType"/> Enum is processed as a default behaviour.
        /// </summary>
        /// <returns>
        /// A list of <see cref="Protocol.Model.Groups.AbstractGroupUpdate"/> representing any changes that need to be
        /// pushed to connected clients.
        /// </returns>
        IEnumerable<Protocol.Model.Groups.AbstractGroupUpdate> Flush();

        /// <summary>
        /// Get any changes <see cref="Protocol.Model.Groups.AbstractGroupUpdate"/> of the specified <see cref="Groups.GroupUpdateType"/> that need to be made
        /// to the group since the last call to Flush that still differ from last call to Revert, then call Revert.
        /// The entire <see cref="Groups.GroupUpdateType"/> Enum is processed as a default behaviour.
        /// </summary>
        /// <param name="groupUpdateTypes">A list of <see cref="Groups.GroupUpdateType"/> enums that should be used for type of flushes that take place</param>
        /// <returns>
        /// A list of <see cref="Protocol.Model.Groups.AbstractGroupUpdate"/> representing any changes that need to be
        /// pushed to connected clients.
        /// </returns>
        IEnumerable<Protocol.Model.Groups.AbstractGroupUpdate> Flush(IEnumerable<GroupUpdateType> groupUpdateTypes);
    }
}
