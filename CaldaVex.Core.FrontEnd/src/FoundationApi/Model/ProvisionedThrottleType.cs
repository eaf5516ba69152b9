namespace CaldaVex.Core.FrontEnd.FoundationApi.Model
{
    /// <summary>
    /// The various types of throttling that can be configured.
    /// </summary>
    public enum ProvisionedThrottleType
    {
        /// <summary>
        /// The values start at 1, so a default of 0 matches no throttle type.
        /// </summary>
        MessagesPerMinute = 1,
        TargetedMessagesPerMinute = 2,
        ConcurrentTransfers = 3
    }
}
