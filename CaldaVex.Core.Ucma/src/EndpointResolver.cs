/*
 * Declares resolvers that expose an endpoint along with a task and an event signalling its
 * establishment, plus a group chat variant that adds its pool URI.
 */
using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma
{
    internal interface IEndpointResolver<out T> : IDependencyResolver<T> where T : class
    {
        event EventHandler<EventArgs> EndpointEstablished;

        Task EstablishmentPromise { get; }

        bool EndpointIsEstablished { get; }
    }

    internal interface IGroupChatEndpointResolver<out T> : IEndpointResolver<T> where T : class
    {
        Uri PoolUri { get; }
    }
}
