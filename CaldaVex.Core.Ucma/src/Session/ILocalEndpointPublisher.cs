/*
 * Endpoint publisher that is handed the local endpoint through a write-only property.
 */
namespace CaldaVex.Core.Ucma.Session
{
    internal interface ILocalEndpointPublisher<in T> : IEndpointPublisher
    {
        T Endpoint { set; }
    }
}
