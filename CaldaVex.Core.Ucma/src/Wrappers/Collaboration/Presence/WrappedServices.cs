/*
 * Holds whether instant messaging is supported, as a capability support value rather than a plain
 * boolean.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    public sealed class WrappedServices
    {
        #region Constructors

        public WrappedServices(WrappedServiceCapabilitySupport instantMessagingEnabled)
        {
            this.InstantMessagingEnabled = instantMessagingEnabled;
        }

        #endregion

        #region Properties

        public WrappedServiceCapabilitySupport InstantMessagingEnabled { get; }

        #endregion
    }
}
