/*
 * Endpoint publisher that receives a single group chat endpoint together with its pool address.
 */
using System;

using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Session
{
    internal interface IGroupChatEndpointPublisher<in T> : IEndpointPublisher
    {
        void SetEndpointAndAddress(T endpoint, Uri poolUri);
    }
}
