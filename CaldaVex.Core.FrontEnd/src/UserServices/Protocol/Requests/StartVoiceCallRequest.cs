namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Starts a Voice/Video call.
  /// </summary>
  public sealed class StartVoiceCallRequest
    : BaseClientRequest
  {
    /// <summary>
    /// Starts a voice or video call; the chat ID picks the members and the SDP carries the caller's
    /// offer.
    /// </summary>
    public StartVoiceCallRequest(int incomingRequestId, string callId, string chatId, string sdp)
      : base(incomingRequestId)
    {
      this.CallId = callId;
      this.ChatId = chatId;
      this.Sdp = sdp;
    }

    /// <summary>
    /// Gets the ID of the call.
    /// </summary>
    public string CallId { get; }

    /// <summary>
    /// Gets the ID of the chat with the members.
    /// </summary>
    public string ChatId { get; }

    /// <summary>
    /// Gets the SDP.
    /// </summary>
    public string Sdp { get; }

    public override string ToString()
    {
      // The whole SDP text is written into the log line, so this string can grow long.
      return $"[Start Voice Call Request: Call ID='{this.CallId ?? "<none>"}', Chat ID='{this.ChatId ?? "<none>"}', SDP='{this.Sdp ?? "<none>"}']";
    }
  }
}
