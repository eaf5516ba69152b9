/*
 * Empty type with no state; instances carry no data.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    public sealed class WrappedRemoteSubscriptionContext
    {
        public WrappedRemoteSubscriptionContext()
        {
        }
    }
}
