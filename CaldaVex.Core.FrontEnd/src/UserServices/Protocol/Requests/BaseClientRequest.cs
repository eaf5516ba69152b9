namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  /// <summary>
  /// Base for client requests.
  /// </summary>
  public abstract class BaseClientRequest
    : IClientRequest
  {
    /// <summary>
    /// Initialises a new instance of the <see cref="BaseClientRequest"/> type.
    /// </summary>
    protected BaseClientRequest(int incomingRequestId)
    {
      this.IncomingRequestId = incomingRequestId;
    }

    /// <summary>
    /// Gets the incoming request ID.
    /// </summary>
    public int IncomingRequestId { get; }
  }
}
