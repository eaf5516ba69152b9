using System;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.GroupParticipants
{
    /// <summary>
    /// Tracks participant changes for one group. Flush also reverts, so a second flush with no new
    /// changes returns nothing new.
    /// </summary>
    internal interface IGroupParticipantsDelta : IDisposable
    {
        /// <summary>
        /// Raised when the participants model changes, so a flush can be scheduled.
        /// </summary>
        event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <summary>
        /// Get any changes that need to be made to the Group Participants since the last call to Flush that still differ from last call to Revert, then call Revert.
        /// </summary>
        /// <returns>
        /// An <see cref="GroupParticipantsUpdate"/> representing any changes that need to be pushed to connected clients.
        /// </returns>
        GroupParticipantsUpdate Flush();

        /// <summary>
        /// Revert all changes made to the Group Participants since the last call to Revert, or if Revert has never been called since any
        /// changes ever happened.
        /// </summary>
        void Revert();

        /// <summary>
        /// Does vertical revert of all changes made to the Group Participants based on a received <see cref="GroupParticipantsUpdate"/> that is reflected by Presence.
        /// </summary>
        /// <param name="groupParticipantsUpdate">The <see cref="GroupParticipantsUpdate" /> response used to reflect a <see cref="IGroupParticipantsModel"/></param>
        void Revert(GroupParticipantsUpdate groupParticipantsUpdate);
    }
}
