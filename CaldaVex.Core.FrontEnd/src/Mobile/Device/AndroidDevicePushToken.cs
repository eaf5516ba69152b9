using System;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;

namespace CaldaVex.Core.FrontEnd.Mobile.Device
{
    /// <summary>
    /// Represents a push token for an Android device.
    /// </summary>
    public sealed class AndroidDevicePushToken : IDevicePushToken
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AndroidDevicePushToken" /> class.
        /// </summary>
        /// <param name="registrationId">The registration ID.</param>
        public AndroidDevicePushToken(string registrationId)
        {
            AssertionHelper.NotNull(registrationId, "registrationId");
            this.RegistrationId = registrationId;
        }

        /// <summary>
        /// Gets the registration ID of the device.
        /// </summary>
        /// <value>The registration ID of the device.</value>
        public string RegistrationId { get; }

        /// <summary>
        /// Accepts the specified mobile device push token visitor.
        /// </summary>
        /// <typeparam name="T">Generic parameter type.</typeparam>
        /// <param name="mobileDevicePushTokenVisitor">The mobile device push token visitor.</param>
        /// <returns>The generic value returned by the visitor action.</returns>
        public T Accept<T>(IMobileDevicePushTokenVisitor<T> mobileDevicePushTokenVisitor)
        {
            // This method has no null check on the visitor, unlike the device identifier, so a
            // null visitor fails with a NullReferenceException.
            return mobileDevicePushTokenVisitor.Visit(this);
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="other">The device push token to compare against.</param>
        /// <returns>True if the specified object is equal to the current object; otherwise, false.</returns>
        public bool Equals(IDevicePushToken other)
        {
            AndroidDevicePushToken androidDevicePushToken = other as AndroidDevicePushToken;

            // The registration ID is compared ignoring case, as is the hash below.
            return androidDevicePushToken != null && string.Equals(this.RegistrationId, androidDevicePushToken.RegistrationId, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="obj">The object to compare against.</param>
        /// <returns>True if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // Any object that is not an Android push token becomes null, so this returns false.
            AndroidDevicePushToken androidDevicePushToken = obj as AndroidDevicePushToken;

            return this.Equals(androidDevicePushToken);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current object.</returns>
        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(this.RegistrationId);
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return "[Android Push Token: '" + RegistrationId + "']";
        }
    }
}
