namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Send Voice Call Answer.
  /// </summary>
  public sealed class SendVoiceCallAnswerRequest
    : BaseClientRequest
  {
    /// <summary>
    /// Carries the SDP answer for an existing call, matched by call ID.
    /// </summary>
    public SendVoiceCallAnswerRequest(int incomingRequestId, string callId, string sdp)
      : base(incomingRequestId)
    {
      this.CallId = callId;
      this.Sdp = sdp;
    }

    /// <summary>
    /// Gets the ID of the call.
    /// </summary>
    public string CallId { get; }

    /// <summary>
    /// Gets the SDP of the answer.
    /// </summary>
    public string Sdp { get; }
  }
}
