namespace CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants
{
    using System;

    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    ///  Provides data for an event indicating that a participant has been added to a group participants model.
    /// </summary>
    internal sealed class GroupParticipantAddedEventArgs : EventArgs
    {
        /// <summary>
        ///  Initializes a new instance of the <see cref="GroupParticipantAddedEventArgs" /> class so that it
        ///  indicates that a participant was added to the group with the provided ID and the participant with
        ///  the provided ID was joined.
        /// </summary>
        public GroupParticipantAddedEventArgs(string groupId, string participantId)
        {
            // Both IDs are required, so handlers can rely on neither being null.
            AssertionHelper.NotNull(groupId, nameof(groupId));
            AssertionHelper.NotNull(participantId, nameof(participantId));

            GroupId = groupId;
            ParticipantId = participantId;
        }

        /// <summary>
        ///  Gets the ID of the group containing the participant.
        /// </summary>
        public string GroupId { get; }

        /// <summary>
        ///  The ID of the participant which has been added to the group.
        /// </summary>
        public string ParticipantId { get; }
    }
}
