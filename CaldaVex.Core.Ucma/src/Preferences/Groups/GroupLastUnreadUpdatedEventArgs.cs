using System;
using CaldaVex.Core.Collaboration.Model.Preferences;

namespace CaldaVex.Core.Ucma.Preferences.Groups
{
    /// <summary>
    ///     Event dispatched when the last unread message for a specified group is updated.
    /// </summary>
    public sealed class GroupLastUnreadUpdatedEventArgs : EventArgs
    {
        /// <summary>
        ///     Initializes this event arguments instance with the details of the updated group.
        /// </summary>
        /// <param name="group">Updated group preference.</param>
        public GroupLastUnreadUpdatedEventArgs(IGroupPreference group)
        {
            // The group is stored as given, with no null check.
            UpdatedGroup = group;
        }

        /// <summary>
        ///     Last unread message updated group.
        /// </summary>
        public IGroupPreference UpdatedGroup { get; }
    }
}
