namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty
{
  /// <summary>
  /// Updates the number of participants of a multiparty chat.
  /// </summary>
  public sealed class MultipartyChatParticipantCountUpdate
    : AbstractMultipartyChatUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="MultipartyChatParticipantCountUpdate"/> type.
    /// </summary>
    /// <param name="participantCount">The number of participants.</param>
    public MultipartyChatParticipantCountUpdate(int participantCount)
    {
      this.ParticipantCount = participantCount;
    }

    /// <summary>
    /// Gets the number of participants.
    /// </summary>
    public int ParticipantCount { get; }
  }
}
