namespace CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants
{
    using System;
    using System.Collections.Generic;

    using Collaboration.Connectors;

    /// <summary>
    /// An interface exposing the functionality to manage a group's participants.
    /// </summary>
    internal interface IGroupParticipantsModel : IDisposable
    {
        /// <summary>
        /// Occurs when a participant is added to the group.
        /// </summary>
        event EventHandler<GroupParticipantAddedEventArgs> GroupParticipantAdded;
        /// <summary>
        /// Occurs when a participant is updated.
        /// </summary>
        event EventHandler<GroupParticipantsChangedEventArgs> GroupParticipantsChanged;

        /// <summary>
        /// Gets the id of the group.
        /// </summary>
        string GroupId { get; }
        /// <summary>
        /// Gets the number of group participants.
        /// </summary>
        int ParticipantCount { get; }
        /// <summary>
        /// Gets the unique id's of all the participants of the group.
        /// </summary>
        IEnumerable<string> ParticipantIds { get; }

        /// <summary>
        /// Initializes the participant model, assuming there are no published aliases.
        /// This will set the model to already initialized.
        /// </summary>
        void InitializeWithNoPublishedAliases();
        /// <summary>
        /// Initializes the participant model and sets the participants, but not their aliases.
        /// </summary>
        /// <param name="participantIds">The participants of the group.</param>
        void InitializeParticipants(IEnumerable<string> participantIds);
        /// <summary>
        /// Initializes the participant model and sets the participants and their aliases.
        /// </summary>
        /// <param name="participantAliasesById">The mapping from participant id to alias.</param>
        /// <param name="aliasesSessionId">The session id that the aliases were discovered for.</param>
        void InitializeAliases(IReadOnlyDictionary<string, string> participantAliasesById, string aliasesSessionId);

        /// <summary>
        /// Gets whether the participant exists in the group.
        /// </summary>
        /// <param name="participantId">The id of the participant to find.</param>
        /// <returns>True if the participant exists, otherwise false.</returns>
        bool ParticipantExists(string participantId);
        /// <summary>
        /// Gets the participant's alias for the group, or null if none exists.
        /// </summary>
        /// <param name="participantId">The id of the participant to find.</param>
        /// <returns>The participant's alias, or null if none exists.</returns>
        string GetAlias(string participantId);

        /// <summary>
        /// Sets the local user's alias of the group.
        /// </summary>
        /// <param name="alias">The alias of this group to set for the local user.</param>
        void SetLocalUserAlias(string alias);
    }
}
