namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// Specifies types of devices from which a user can be reachable.
    /// </summary>
    public enum WrappedDeviceType
    {
        /// <summary>
        /// Specifies an unknown device type.
        /// </summary>
        Undefined,

        /// <summary>
        /// Specifies a user reachable from a computer.
        /// </summary>
        Computer,

        DeskPhone,

        Mobile,

        Web,

        /// <summary>
        /// Specifies a third-party device type.
        /// </summary>
        Custom
    }
}
