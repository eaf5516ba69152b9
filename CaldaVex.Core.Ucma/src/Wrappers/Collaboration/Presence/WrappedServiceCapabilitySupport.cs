namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// Specifies the availability of certain service type capabilities from an endpoint device perspective.
    /// </summary>
    public enum WrappedServiceCapabilitySupport
    {
        /// <summary>
        /// Support is not known; treat it as neither enabled nor disabled.
        /// </summary>
        Unknown,

        /// <summary>
        /// Specifies that a capability is enabled for use.
        /// </summary>
        Enabled,

        /// <summary>
        /// Specifies whether a capability is disabled.
        /// </summary>
        Disabled
    }
}
