/*
 * Describes a remote presentity to subscribe to: a required address, optional context data, and a
 * subscription context that can be attached later.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    public sealed class WrappedRemotePresentitySubscriptionTarget
    {
        /// <summary>
        /// Leaves ContextData null.
        /// </summary>
        public WrappedRemotePresentitySubscriptionTarget(WrappedRealTimeAddress address) : this(address, null)
        {
        }

        public WrappedRemotePresentitySubscriptionTarget(WrappedRealTimeAddress address, string contextData)
        {
            // Rejects a null address; context data may be null.
            AssertionHelper.NotNull(address, nameof(address));

            this.Address = address;
            this.ContextData = contextData;
        }

        public WrappedRealTimeAddress Address { get; }

        public string ContextData { get; }

        /// <summary>
        /// Settable after construction, unlike the other properties.
        /// </summary>
        public WrappedRemoteSubscriptionContext SubscriptionContext { get; set; }
    }
}
