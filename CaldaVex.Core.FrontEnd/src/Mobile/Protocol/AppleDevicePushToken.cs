using System;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;

namespace CaldaVex.Core.FrontEnd.Mobile.Protocol
{
    /// <summary>
    /// Provides information and services that pertain to Apple device
    /// push tokens.
    /// </summary>
    public sealed class AppleDevicePushToken : IDevicePushToken
    {
        /// <summary>
        /// Init-only constructor to enforce immutability after construction.
        /// </summary>
        /// <remarks>
        /// The init-only constructor eliminates the need for defensive copies 
        /// when Device Push Token is passed around, and makes it easier to later 
        /// refactor into a proper value object.
        /// </remarks>
        /// <param name="pushToken">Non-<c>null</c> push token.</param>
        public AppleDevicePushToken(String pushToken)
        {
            // The token is stored as given, with no null or format check. It cannot change
            // afterwards because the property has no setter.
            PushToken = pushToken;
        }

        /// <inheritdoc />
        public String PushToken { get; }
    }
}
