/*
 * Every client request carries the integer id it came in under.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests
{
    public interface IClientRequest
    {
        int IncomingRequestId { get;  }
    }
}
