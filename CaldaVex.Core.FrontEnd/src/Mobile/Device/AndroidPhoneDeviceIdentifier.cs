using System;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;

namespace CaldaVex.Core.FrontEnd.Mobile.Device
{
    /// <summary>
    /// Represents a identifier of an Android phone device.
    /// </summary>
    public sealed class AndroidPhoneDeviceIdentifier : AbstractAndroidDeviceIdentifier
    {
        /// <summary>
        /// Initializes a new instance of the AndroidPhoneDeviceIdentifier class.
        /// </summary>
        /// <param name="deviceId">The Android device ID.</param>
        public AndroidPhoneDeviceIdentifier(string deviceId)
           : base(deviceId)
        {
        }

        /// <summary>
        /// Accepts the specified mobile device identifier visitor.
        /// </summary>
        /// <typeparam name="T">Generic parameter type.</typeparam>
        /// <param name="mobileDeviceIdentifierVisitor">The mobile device identifier visitor.</param>
        /// <returns>The generic value returned by the visitor action.</returns>
        public override T Accept<T>(IMobileDeviceIdentifierVisitor<T> mobileDeviceIdentifierVisitor)
        {
            AssertionHelper.NotNull(mobileDeviceIdentifierVisitor, "mobileDeviceIdentifierVisitor");

            return mobileDeviceIdentifierVisitor.Visit(this);
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="other">The device identifier to compare against.</param>
        /// <returns>True if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(IDeviceIdentifier other)
        {
            // Equality needs both a matching ID and the phone type, so another Android identifier
            // subtype with the same ID is not equal to this one.
            return base.Equals(other) && other is AndroidPhoneDeviceIdentifier;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return "[Android Phone Device: '" + DeviceId + "']";
        }
    }
}
