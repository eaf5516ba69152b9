using System;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;

namespace CaldaVex.Core.FrontEnd.Mobile.Protocol
{
    /// <summary>
    /// Provides information and services that pertain to Apple mobile devices.
    /// </summary>
    public abstract class AbstractAppleDeviceId : IDeviceId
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
        protected AbstractAppleDeviceId(String udid)
        {
            // The UDID is stored as given, with no check. It cannot change afterwards because the
            // property has no setter.
            Udid = udid;
        }

        /// <inheritdoc />
        public String Udid { get; }
    }
}
