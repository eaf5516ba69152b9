namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty
{
  /// <summary>
  /// Updates the state of a participant of a multiparty chat.
  /// </summary>
  public sealed class MultipartyChatParticipantStateUpdate
    : AbstractMultipartyChatParticipantUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="MultipartyChatParticipantStateUpdate"/> type.
    /// </summary>
    /// <param name="newState">The state of the participant.</param>
    /// <param name="stateChangeReason">The reason of the last state change, if known.</param>
    public MultipartyChatParticipantStateUpdate(MultipartyChatParticipantState newState, MultipartyChatParticipantStateChangeReason? stateChangeReason)
    {
      this.NewState = newState;
      this.StateChangeReason = stateChangeReason;
    }

    /// <summary>
    /// Gets the state of the participant.
    /// </summary>
    public MultipartyChatParticipantState NewState { get; }

    /// <summary>
    /// Gets the reason of the last state change, if known.
    /// </summary>
    public MultipartyChatParticipantStateChangeReason? StateChangeReason { get; }
  }
}
