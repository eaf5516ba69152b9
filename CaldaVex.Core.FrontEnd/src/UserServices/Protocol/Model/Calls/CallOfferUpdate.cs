namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Calls
{
  /// <summary>
  /// Relays the SDP offer last received for a voice call.
  /// </summary>
  public sealed class CallOfferUpdate
    : AbstractCallUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="CallOfferUpdate"/> type.
    /// </summary>
    /// <param name="callId">The ID of the call.</param>
    /// <param name="sdpOffer">The SDP offer.</param>
    public CallOfferUpdate(string callId, string sdpOffer)
      : base(callId)
    {
      this.SdpOffer = sdpOffer;
    }

    /// <summary>
    /// Gets the SDP offer.
    /// </summary>
    public string SdpOffer { get; }
  }
}
