namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Provides an implementation of <see cref="IGroupAliasAwareSessionFactory"/>.
    /// </summary>
    internal sealed class GroupAliasAwareSessionFactory : IGroupAliasAwareSessionFactory
    {
        /// <summary>
        /// Stores an <see cref="IGroupAliasServices"/>.
        /// </summary>
        private readonly IGroupAliasServices groupAliasServices;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupAliasAwareSessionFactory"/> class.
        /// </summary>
        /// <param name="groupAliasServices">
        /// The <see cref="IGroupAliasServices"/> to use.
        /// </param>
        public GroupAliasAwareSessionFactory(IGroupAliasServices groupAliasServices)
        {
            AssertionHelper.NotNull(groupAliasServices, nameof(groupAliasServices));
            this.groupAliasServices = groupAliasServices;
        }

        /// <summary>
        /// Called to create a <see cref="IGroupAliasAwareSession"/> instance.
        /// </summary>
        /// <param name="groupId">
        /// The group ID.
        /// </param>
        /// <param name="localUserId">
        /// The local user ID.
        /// </param>
        /// <param name="instanceId">
        /// The unique session instance ID.
        /// </param>
        /// <returns>
        /// A newly created <see cref="IGroupAliasAwareSession"/>.
        /// </returns>
        public IGroupAliasAwareSession CreateGroupAliasAwareSession(string groupId, string localUserId, string instanceId)
        {
            AssertionHelper.NotNull(groupId, nameof(groupId));
            AssertionHelper.NotNull(localUserId, nameof(localUserId));
            AssertionHelper.NotNull(instanceId, nameof(instanceId));

            // Each session gets its own buffer, so disposing one session cancels only its own
            // queued notifications and sessions do not delay each other.
            var asyncOperationBuffer = new MaxLimitAsyncOperationBuffer();
            // The services instance is shared by every session this factory creates; each session
            // filters its updates by group ID and instance ID.
            return new GroupAliasAwareSession(groupId, localUserId, instanceId, this.groupAliasServices, asyncOperationBuffer);
        }
    }
}
