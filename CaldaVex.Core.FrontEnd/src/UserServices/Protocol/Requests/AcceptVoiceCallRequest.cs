namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Accept Incoming Call.
  /// </summary>
  public sealed class AcceptVoiceCallRequest
    : BaseClientRequest
  {
    /// <summary>
    /// Built when the client accepts an incoming call; no SDP travels here, the answer SDP goes in
    /// a separate answer request.
    /// </summary>
    public AcceptVoiceCallRequest(int incomingRequestId, string callId)
      : base(incomingRequestId)
    {
      this.CallId = callId;
    }

    /// <summary>
    /// Gets the ID of the call.
    /// </summary>
    public string CallId { get; }

    public override string ToString()
    {
      return $"[Accept Voice Call Request: Call ID='{this.CallId ?? "<none>"}']";
    }
  }
}
