namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Calls
{
  /// <summary>
  /// Relays the SDP answer last received for a voice call.
  /// </summary>
  public sealed class CallAnswerUpdate
    : AbstractCallUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="CallAnswerUpdate"/> type.
    /// </summary>
    /// <param name="callId">The ID of the call.</param>
    /// <param name="sdpAnswer">The SDP answer.</param>
    public CallAnswerUpdate(string callId, string sdpAnswer)
      : base(callId)
    {
      this.SdpAnswer = sdpAnswer;
    }

    /// <summary>
    /// Gets the SDP answer.
    /// </summary>
    public string SdpAnswer { get; }
  }
}
