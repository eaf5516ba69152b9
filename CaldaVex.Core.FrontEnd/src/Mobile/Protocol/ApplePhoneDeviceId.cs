using System;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;

namespace CaldaVex.Core.FrontEnd.Mobile.Protocol
{
    /// <summary>
    /// Provides information and services that pertain to Apple mobile devices.
    /// </summary>
    public sealed class ApplePhoneDeviceId : AbstractAppleDeviceId
    {
        /// <summary>
        /// Init-only constructor to enforce immutability after construction.
        /// </summary>
        /// <remarks>
        /// The init-only constructor eliminates the need for defensive copies 
        /// when Device ID is passed around, and makes it easier to later 
        /// refactor into a proper value object.
        /// </remarks>
        /// <param name="udid">Non-<c>null</c> UDID.</param>
        public ApplePhoneDeviceId(String udid)
            : base(udid)
        {
            /* Nothing to do. */
        }
    }
}
