namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty
{
  using System.Collections.Generic;

  /// <summary>
  /// The changes to the participants of a multiparty chat, by participant ID.
  /// </summary>
  public sealed class MultipartyChatParticipantsUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="MultipartyChatParticipantsUpdate"/> type.
    /// </summary>
    /// <param name="updatedParticipants">The updates of each changed participant, by participant ID.</param>
    public MultipartyChatParticipantsUpdate(IDictionary<string, IEnumerable<AbstractMultipartyChatParticipantUpdate>> updatedParticipants)
    {
      this.UpdatedParticipants = updatedParticipants;
    }

    /// <summary>
    /// Gets the updates of each changed participant, by participant ID.
    /// </summary>
    public IDictionary<string, IEnumerable<AbstractMultipartyChatParticipantUpdate>> UpdatedParticipants { get; }
  }
}
