using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Api.Push
{
    /// <summary>
    /// The push token of a device of no known push platform, which is addressed by its device ID. Equality ignores
    /// case.
    /// </summary>
    public sealed class GenericDevicePushToken : IDevicePushToken, IEquatable<GenericDevicePushToken>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GenericDevicePushToken"/> class.
        /// </summary>
        /// <param name="deviceId">The device ID.</param>
        public GenericDevicePushToken(string deviceId)
        {
            AssertionHelper.NotNullOrEmpty(deviceId, nameof(deviceId));

            DeviceId = deviceId;
        }

        /// <summary>
        /// Gets the device ID.
        /// </summary>
        public string DeviceId { get; }

        /// <inheritdoc />
        public string PushToken => DeviceId;

        /// <inheritdoc />
        public bool Equals(GenericDevicePushToken other)
        {
            return other != null && string.Equals(DeviceId, other.DeviceId, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as GenericDevicePushToken);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(DeviceId);
        }

        public override string ToString()
        {
            return string.Format("[Generic Device Push Token: Device ID='{0}']", DeviceId);
        }
    }
}
