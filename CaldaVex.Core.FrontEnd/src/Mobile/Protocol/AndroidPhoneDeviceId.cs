namespace CaldaVex.Core.FrontEnd.Mobile.Protocol
{
    /// <summary>
    /// Android phone-specific item of service device identifier.
    /// </summary>
    public sealed class AndroidPhoneDeviceId : AbstractAndroidDeviceId
    {
        /// <summary>
        /// Init-only constructor to enforce immutability after construction.
        /// </summary>
        /// <remarks>
        /// The init-only constructor eliminates the need for defensive copies 
        /// when Device ID is passed around, and makes it easier to later 
        /// refactor into a proper value object.
        /// </remarks>
        /// <param name="deviceId">Non-<c>null</c> device ID.</param>
        public AndroidPhoneDeviceId(string deviceId)
            : base(deviceId)
        {
        }
    }
}
