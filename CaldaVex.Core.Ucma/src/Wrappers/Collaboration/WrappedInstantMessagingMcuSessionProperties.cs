namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    /// <summary>
    /// Represents the settings of an instant messaging Multipoint Control Unit (MCU) session on the Skype for
    /// Business Server.
    /// </summary>
    public sealed class WrappedInstantMessagingMcuSessionProperties
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedInstantMessagingMcuSessionProperties"/> class.
        /// </summary>
        /// <param name="instantMessagingBlockAllMode">The <see cref="WrappedInstantMessagingBlockAllMode"/> setting of the instant messaging Multipoint Control Unit (MCU) session.</param>
        public WrappedInstantMessagingMcuSessionProperties(WrappedInstantMessagingBlockAllMode instantMessagingBlockAllMode)
        {
            // The mode is an enum value and is not range-checked, so an undefined numeric value is
            // stored unchanged.
            this.InstantMessagingBlockAllMode = instantMessagingBlockAllMode;
        }

        /// <summary>
        /// Gets an <see cref="WrappedInstantMessagingBlockAllMode"/> value that reports the block all status of the instant messaging Multipoint Control Unit (MCU) session.
        /// </summary>
        public WrappedInstantMessagingBlockAllMode InstantMessagingBlockAllMode { get; }
    }
}
