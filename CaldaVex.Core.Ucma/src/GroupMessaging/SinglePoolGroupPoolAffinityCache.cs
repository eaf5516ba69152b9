namespace CaldaVex.Core.Ucma.GroupMessaging
{
    using CaldaVex.Core.Common.Runtime;






    /// <summary>
    /// Every group maps to the one configured pool address, whichever server returned it.
    /// </summary>
    internal sealed class SinglePoolGroupPoolAffinityCache : 
        IGroupPoolAffinityCache
    {
        /// <summary>
        /// We implicitly assume that the server specified in config is actually a pool and not a single
        /// server to make the code agnostic to the deployment scenario. Even if the server specified in the
        /// config is in fact a server and not a pool, the system will still work.CaldaVex is able to
        /// redirect clients to the correct server even if they are initially connected to the wrong one.
        /// 
        /// Any production environment will always use a pool in order to take advantage of the fail-over
        /// capabilities.
        /// </summary>
        private readonly string groupChatPoolAddress;


        public SinglePoolGroupPoolAffinityCache(string groupChatPoolAddress)
        {
            AssertionHelper.NotNullOrEmpty(groupChatPoolAddress, "groupChatPoolAddress");

            this.groupChatPoolAddress = groupChatPoolAddress;
        }


        /// <summary>
        /// The group ID is only checked for being non-empty; it does not affect the result.
        /// </summary>
        public string GetPoolAddress(string groupId)
        {
            AssertionHelper.NotNullOrEmpty(groupId, "groupId");

            return this.groupChatPoolAddress;
        }

        /// <summary>
        /// Arguments are still validated, so callers hit the same preconditions as with a cache
        /// that stores mappings.
        /// </summary>
        public void SetPoolAddress(string groupId, string poolAddress)
        {
            AssertionHelper.NotNullOrEmpty(groupId, "groupId");
            AssertionHelper.NotNullOrEmpty(poolAddress, "poolAddress");

            // Mapping isn't necessary as we just use a single pool address for all search results.
        }
    }
}
