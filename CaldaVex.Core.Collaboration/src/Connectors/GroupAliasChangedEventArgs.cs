using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    /// Represents <see cref="EventArgs"/> that describe a change to a group alias.
    /// </summary>
    public sealed class GroupAliasChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Instantiates a new <see cref="GroupAliasChangedEventArgs"/>.
        /// </summary>
        /// <param name="groupId">
        /// The ID of the group containing the participant whose alias has changed.
        /// </param>
        /// <param name="participantId">
        /// The ID of the participant to whom the alias belongs.
        /// </param>
        /// <param name="alias">
        /// The new alias for the supplied participant in the supplied group.
        /// </param>
        /// <param name="sessionId">
        /// The identifier of the session to which the group alias pertains.
        /// </param>
        public GroupAliasChangedEventArgs(string groupId, string participantId, string alias, string sessionId)
        {
            // The group, participant and session must be non-null, although empty strings pass.
            // Alias is not checked, so it may be null.
            AssertionHelper.NotNull(groupId, "groupId");
            AssertionHelper.NotNull(participantId, "participantId");
            AssertionHelper.NotNull(sessionId, "sessionId");

            GroupId = groupId;
            ParticipantId = participantId;
            Alias = alias;
            SessionId = sessionId;
        }
        
        /// <summary>
        /// Gets the ID of the group containing the participant whose alias has changed.
        /// </summary>
        public string GroupId { get; }

        /// <summary>
        /// Gets the ID of the participant to whom the alias belongs.
        /// </summary>
        public string ParticipantId { get; }

        /// <summary>
        /// Gets the new alias for the participant.
        /// </summary>
        public string Alias { get; }

        /// <summary>
        /// Gets the identifier of the session to which the group alias pertains.
        /// </summary>
        public string SessionId { get; }
    }
}
