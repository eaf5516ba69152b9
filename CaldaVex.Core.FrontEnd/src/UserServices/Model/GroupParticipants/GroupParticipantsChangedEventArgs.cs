namespace CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants
{
    using System;
    using System.Collections.Generic;

    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    ///  Provides data for an event raised when the group participants change.
    /// </summary>
    internal sealed class GroupParticipantsChangedEventArgs : EventArgs
    {
        /// <summary>
        ///  Initializes a new instance of the <see cref="GroupParticipantsChangedEventArgs" /> class so that
        ///  it indicates that the participants with provided IDs were joined, the participants with the
        ///  provided IDs left the group, and that the properties of the participants with the provided IDs were updated.
        /// </summary>
        public GroupParticipantsChangedEventArgs(IEnumerable<string> joinedParticipantIds, IEnumerable<string> leftParticipantIds, IReadOnlyDictionary<string, GroupParticipantProperties> updatedParticipantPropertiesById)
        {
            AssertionHelper.NotNull(joinedParticipantIds, nameof(joinedParticipantIds));
            AssertionHelper.NotNull(leftParticipantIds, nameof(leftParticipantIds));
            // Pass an empty dictionary, not null, when no properties changed.
            AssertionHelper.NotNull(updatedParticipantPropertiesById, nameof(updatedParticipantPropertiesById));

            // The sequences are kept by reference, not copied; a caller passing a live collection
            // will see later changes to it through these properties.
            JoinedParticipantIds = joinedParticipantIds;
            LeftParticipantIds = leftParticipantIds;
            UpdatedParticipantPropertiesById = updatedParticipantPropertiesById;
        }

        /// <summary>
        ///  Gets the IDs of the participants which joined the group.
        /// </summary>
        public IEnumerable<string> JoinedParticipantIds { get; }

        /// <summary>
        ///  Gets the IDs of the participants which left the group.
        /// </summary>
        public IEnumerable<string> LeftParticipantIds { get; }

        /// <summary>
        ///  Gets a dictionary of the IDs and updated properties of the participants which were updated.
        /// </summary>
        public IReadOnlyDictionary<string, GroupParticipantProperties> UpdatedParticipantPropertiesById { get; }
    }
}
