/*
 * Base contract for publishers that are notified once an endpoint is established.
 */
namespace CaldaVex.Core.Ucma.Session
{
    internal interface IEndpointPublisher
    {
        void NotifyEndpointEstablished();
    }
}
