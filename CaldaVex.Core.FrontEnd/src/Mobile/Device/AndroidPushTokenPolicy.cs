using System;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;

using ProtocolAndroidDevicePushToken = CaldaVex.Core.FrontEnd.Mobile.Protocol.AndroidDevicePushToken;
using ProtocolDevicePushToken = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device.IDevicePushToken;

namespace CaldaVex.Core.FrontEnd.Mobile.Device
{
    /// <summary>
    /// Validates and translates push tokens sent by Android devices.
    /// </summary>
    public sealed class AndroidPushTokenPolicy : IPushTokenPolicy
    {
        /// <summary>
        /// Determines whether the specified push token is a usable Android push token.
        /// </summary>
        /// <param name="devicePushToken">The push token sent by the device.</param>
        /// <returns>True if the push token is a non-empty Android push token; otherwise, false.</returns>
        public bool IsValidPushToken(ProtocolDevicePushToken devicePushToken)
        {
            AssertionHelper.NotNull(devicePushToken, "devicePushToken");

            ProtocolAndroidDevicePushToken androidPushToken = devicePushToken as ProtocolAndroidDevicePushToken;

            // This returns false both for a token of another platform and for an Android token
            // whose value is null or empty.
            return !string.IsNullOrEmpty(androidPushToken?.PushToken);
        }

        /// <summary>
        /// Translates the specified push token into an Android device push token.
        /// </summary>
        /// <param name="devicePushToken">The push token sent by the device.</param>
        /// <returns>The Android device push token.</returns>
        public IDevicePushToken GetPushToken(ProtocolDevicePushToken devicePushToken)
        {
            AssertionHelper.NotNull(devicePushToken, "devicePushToken");

            // The cast below relies on this check, so it cannot fail.
            if (!this.IsValidPushToken(devicePushToken))
            {
                // The message formats the token itself through ToString, not its type name.
                throw new ArgumentException(string.Format("Cannot translate push token of invalid type '{0}'.", devicePushToken));
            }

            return new AndroidDevicePushToken(((ProtocolAndroidDevicePushToken)devicePushToken).PushToken);
        }
    }
}
