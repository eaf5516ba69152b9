namespace CaldaVex.Core.FrontEnd.Agent
{
    /// <summary>
    /// Specifies how an agent is provisioned.
    /// </summary>
    public enum ProvisioningMode
    {
        /// <summary>
        /// Zero means not provisioned, which is also the default value of the enum.
        /// </summary>
        None = 0,
        System = 1,
        Self = 2,
    }
}
