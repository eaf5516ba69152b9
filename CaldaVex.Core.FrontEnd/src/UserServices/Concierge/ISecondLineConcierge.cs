/*
 * Request handler for a connection: CanHandle tests a client request, and HandleRequestAsync
 * processes it asynchronously and returns a bool.
 */
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.UserServices.Concierge
{
    public interface ISecondLineConcierge
    {
        bool CanHandle(IClientRequest clientRequest);
        Task<bool> HandleRequestAsync(IPersistentConnection connection, IClientRequest clientRequest);
    }
}
