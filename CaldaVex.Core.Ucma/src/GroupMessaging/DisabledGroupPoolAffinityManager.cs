namespace CaldaVex.Core.Ucma.GroupMessaging
{
    /// <summary>
    /// No-op group pool affinity manager to be used when affinity resolution is disabled.
    /// </summary>
    internal sealed class DisabledGroupPoolAffinityManager : IGroupPoolAffinityManager
    {
        /// <inheritdoc />
        public void Dispose()
        {
        }
    }
}
