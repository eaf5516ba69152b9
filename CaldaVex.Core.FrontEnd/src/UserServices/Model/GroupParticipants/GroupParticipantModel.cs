namespace CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants
{
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    ///  Defines information about a participant known to a group participants model.
    /// </summary>
    public sealed class GroupParticipantModel
    {
        /// <summary>
        ///  Initializes a new instance of the <see cref="GroupParticipantModel" /> class which represents the participant
        ///  with the provided ID and the specified alias.
        /// </summary>
        public GroupParticipantModel(string participantId, string alias)
        {
            // Only the ID is required; a null alias means no alias is known yet.
            AssertionHelper.NotNull(participantId, nameof(participantId));

            ParticipantId = participantId;
            // The alias stays settable because it is filled in after the participant joins and
            // changes over time.
            Alias = alias;
        }

        /// <summary>
        ///  Gets the ID of the participant represented by this instance.
        /// </summary>
        public string ParticipantId { get; }

        /// <summary>
        ///  Gets or sets the alias of the participant represented by this instance.
        /// </summary>
        public string Alias { get; set; }

        /// <see cref="object.ToString" />
        public override string ToString()
        {
            return $"[Group Participant: Participant ID='{ParticipantId}', Alias='{Alias ?? "<none>"}']";
        }
    }
}
