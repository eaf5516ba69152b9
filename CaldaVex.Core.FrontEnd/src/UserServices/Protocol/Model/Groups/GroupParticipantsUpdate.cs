namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups
{
  using System.Collections.Generic;

  /// <summary>
  /// The changes to the participants of a group: per participant the updates of its properties, and the participants that joined or left.
  /// </summary>
  public sealed class GroupParticipantsUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="GroupParticipantsUpdate"/> type.
    /// </summary>
    /// <param name="participantUpdatesById">The property updates of each changed participant, by participant ID.</param>
    /// <param name="leftParticipants">The IDs of the participants that joined or left the group.</param>
    public GroupParticipantsUpdate(IDictionary<string, IEnumerable<AbstractGroupParticipantUpdate>> participantUpdatesById, IEnumerable<string> leftParticipants)
    {
      this.ParticipantUpdatesById = participantUpdatesById;
      this.LeftParticipants = leftParticipants;
    }

    /// <summary>
    /// Gets the property updates of each changed participant, by participant ID.
    /// </summary>
    public IDictionary<string, IEnumerable<AbstractGroupParticipantUpdate>> ParticipantUpdatesById { get; }

    /// <summary>
    /// Gets the IDs of the participants that joined or left the group.
    /// </summary>
    public IEnumerable<string> LeftParticipants { get; }
  }
}
