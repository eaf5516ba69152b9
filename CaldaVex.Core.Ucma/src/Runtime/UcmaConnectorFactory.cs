/*
 * Public connector factory that fixes the abstract base's endpoint types to wrapped group chat
 * producing local endpoints and wrapped group chat endpoints. All behaviour lives in the base
 * class.
 */
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Identity;
using CaldaVex.Core.Ucma.Presence;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Runtime
{
    public sealed class UcmaConnectorFactory : AbstractUcmaConnectorFactory<IWrappedGroupChatProducingLocalEndpoint<IWrappedGroupChatEndpoint>, IWrappedGroupChatEndpoint>
    {
        /// <summary>
        /// When callers omit them, defaults of 3 concurrent user info queries and a batch size of
        /// 20 are passed unchanged to the base.
        /// </summary>
        public UcmaConnectorFactory(ICollaborationPlatformFactory<IWrappedGroupChatProducingLocalEndpoint<IWrappedGroupChatEndpoint>, IWrappedGroupChatEndpoint> collaborationPlatformFactory, IClaimsTransformationPipelineFactory claimsTransformationPipelineFactory, PerformanceCounterBundle counterBundle, ITimestampProvider timestampProvider, IUniqueIdProvider uniqueIdProvider, int maxConcurrentUserInfoQueries = 3, int userInfoQueriesBatchSize = 20)
            : base(collaborationPlatformFactory, claimsTransformationPipelineFactory, counterBundle, timestampProvider, uniqueIdProvider, maxConcurrentUserInfoQueries, userInfoQueriesBatchSize)
        {
        }
    }
}
