using System;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;

namespace CaldaVex.Core.FrontEnd.Mobile.Protocol
{
    /// <summary>
    /// Provides information and services that pertain to Android devices.
    /// </summary>
    public abstract class AbstractAndroidDeviceId : IDeviceId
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
        protected AbstractAndroidDeviceId(String deviceId)
        {
            // The ID is stored as given, with no check. It cannot change afterwards because the
            // property has no setter.
            DeviceId = deviceId;
        }

        /// <inheritdoc />
        public String DeviceId { get; }
    }
}
