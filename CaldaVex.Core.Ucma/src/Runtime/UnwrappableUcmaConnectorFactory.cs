/*
 * Public connector factory that fixes the abstract base to unwrappable endpoint types. It leaves
 * the inner local endpoint and inner group chat endpoint types open as type parameters for the
 * caller to choose. It adds no behaviour of its own.
 */
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Identity;
using CaldaVex.Core.Ucma.Presence;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Runtime
{
    public sealed class UnwrappableUcmaConnectorFactory<TInnerLocalEndpoint, TInnerGroupChatEndpoint> : AbstractUcmaConnectorFactory<IUnwrappableLocalEndpoint<TInnerLocalEndpoint, IUnwrappableGroupChatEndpoint<TInnerGroupChatEndpoint>>, IUnwrappableGroupChatEndpoint<TInnerGroupChatEndpoint>>
    {
        /// <summary>
        /// Takes the same arguments and defaults as the wrapped factory, 3 concurrent user info
        /// queries and a batch size of 20, and forwards all of them to the base.
        /// </summary>
        public UnwrappableUcmaConnectorFactory(ICollaborationPlatformFactory<IUnwrappableLocalEndpoint<TInnerLocalEndpoint, IUnwrappableGroupChatEndpoint<TInnerGroupChatEndpoint>>, IUnwrappableGroupChatEndpoint<TInnerGroupChatEndpoint>> collaborationPlatformFactory, IClaimsTransformationPipelineFactory claimsTransformationPipelineFactory, PerformanceCounterBundle counterBundle, ITimestampProvider timestampProvider, IUniqueIdProvider uniqueIdProvider, int maxConcurrentUserInfoQueries = 3, int userInfoQueriesBatchSize = 20)
            : base(collaborationPlatformFactory, claimsTransformationPipelineFactory, counterBundle, timestampProvider, uniqueIdProvider, maxConcurrentUserInfoQueries, userInfoQueriesBatchSize)
        {
        }
    }
}
