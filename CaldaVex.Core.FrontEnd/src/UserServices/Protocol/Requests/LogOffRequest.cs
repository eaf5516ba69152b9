/*
 * Client request to log off. It carries only the request ID.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
  public sealed class LogOffRequest
    : BaseClientRequest
  {
    public LogOffRequest(int incomingRequestId)
      : base(incomingRequestId)
    {
    }
  }
}
