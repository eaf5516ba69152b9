using System;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;

namespace CaldaVex.Core.FrontEnd.Mobile.Device
{
    /// <summary>
    /// Represents the base class for a identifier of an Android device.
    /// </summary>
    public abstract class AbstractAndroidDeviceIdentifier : IMobileDeviceIdentifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractAndroidDeviceIdentifier" /> class.
        /// </summary>
        /// <param name="deviceId">The device ID.</param>
        protected AbstractAndroidDeviceIdentifier(string deviceId)
        {
            // A non-null ID is required because Equals and GetHashCode dereference it.
            AssertionHelper.NotNull(deviceId, "deviceId");
            this.DeviceId = deviceId;
        }

        /// <summary>
        /// Gets the device ID string.
        /// </summary>
        /// <value>The device ID string.</value>
        public string DeviceId { get; }

        /// <summary>
        /// Accepts the specified mobile device identifier visitor.
        /// </summary>
        /// <typeparam name="T">Generic parameter type.</typeparam>
        /// <param name="mobileDeviceIdentifierVisitor">The mobile device identifier visitor.</param>
        /// <returns>The generic value returned by the visitor action.</returns>
        public abstract T Accept<T>(IMobileDeviceIdentifierVisitor<T> mobileDeviceIdentifierVisitor);

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="other">The device identifier to compare against.</param>
        /// <returns>True if the specified object is equal to the current object; otherwise, false.</returns>
        public virtual bool Equals(IDeviceIdentifier other)
        {
            AbstractAndroidDeviceIdentifier androidDeviceIdentifier = other as AbstractAndroidDeviceIdentifier;

            // The comparison ignores case, and GetHashCode below ignores case too. IDs that
            // differ only in case are therefore equal and hash alike.
            return androidDeviceIdentifier != null && this.DeviceId.Equals(androidDeviceIdentifier.DeviceId, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="obj">The object to compare against.</param>
        /// <returns>True if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // An object of an unrelated type becomes null here, and the virtual overload then
            // returns false.
            return this.Equals(obj as AbstractAndroidDeviceIdentifier);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current object.</returns>
        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(this.DeviceId);
        }
    }
}
