namespace CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// An interface exposing the functionality to manage participants of multiple groups.
    /// </summary>
    internal interface IGroupParticipantsModelCollection : IModelCollection<IGroupParticipantsModel>, IDisposable
    {
        /// <summary>
        /// Forwards participant-added events from every group in the collection.
        /// </summary>
        event EventHandler<GroupParticipantAddedEventArgs> GroupParticipantAdded;

        /// <summary>
        /// Adds a <see cref="GroupParticipantsModel"/> to track participants in a group.
        /// </summary>
        /// <param name="groupId">The id of the group to track participants of.</param>
        /// <returns>The corresponding <see cref="IGroupParticipantsModel"/> instance.</returns>
        IGroupParticipantsModel AddGroup(string groupId);

        /// <summary>
        /// Gets all the participants from the specified group.
        /// <param name="groupId">The group to specify.</param>
        /// <returns>An IEnumerable with the participants.</returns>
        IEnumerable<string> GetParticipants(string groupId);

        /// <summary>
        /// Tests whether the specified participant exists in a group.
        /// <param name="groupId">The group to specify.</param>
        /// <param name="participantId">The participant to find.</param>
        /// <returns>True if the participant exists in the group.</returns>
        bool ParticipantExists(string groupId, string participantId);

        /// <summary>
        /// Removes a group from this model.
        /// <param name="groupId">The id of the group to remove.</param>
        void RemoveGroup(string groupId);
    }
}
