namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Calls
{
  /// <summary>
  /// Base class for updates of a voice call.
  /// </summary>
  public abstract class AbstractCallUpdate
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="AbstractCallUpdate"/> type.
    /// </summary>
    /// <param name="callId">The ID of the call.</param>
    protected AbstractCallUpdate(string callId)
    {
      this.CallId = callId;
    }

    /// <summary>
    /// Gets the ID of the call.
    /// </summary>
    public string CallId { get; }
  }
}
