/*
 * Event data that pairs a device's previous push token with its new one, both fixed at
 * construction.
 */
using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    public sealed class DevicePushTokenChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The new token comes first in the argument list and the old one second.
        /// </summary>
        public DevicePushTokenChangedEventArgs(IDevicePushToken newPushToken, IDevicePushToken oldPushToken)
        {
            OldPushToken = oldPushToken;

            NewPushToken = newPushToken;
        }

        public IDevicePushToken OldPushToken { get; }

        public IDevicePushToken NewPushToken { get; }
    }
}
