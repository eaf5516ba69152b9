namespace CaldaVex.Core.FrontEnd.Web
{
    using Common.Runtime;
    using System;
    using UserServices;

    /// <summary>
    /// Identifies a web client device by its device id string, which must not be null.
    /// </summary>
    public sealed class WebDeviceIdentifier : IDeviceIdentifier, IEquatable<IDeviceIdentifier>
    {
        public WebDeviceIdentifier(string deviceId)
        {
            AssertionHelper.NotNull(deviceId, "deviceId");

            DeviceId = deviceId;
        }

        public string DeviceId { get; }
        
        /// <summary>
        /// Equality is by DeviceId, so two web identifiers with the same DeviceId are equal
        /// even when they are different instances.
        /// </summary>
        public bool Equals(IDeviceIdentifier other)
        {
            WebDeviceIdentifier web = other as WebDeviceIdentifier;
            return web != null && string.Equals(DeviceId, web.DeviceId, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            IDeviceIdentifier deviceId = obj as IDeviceIdentifier;

            return Equals(deviceId);
        }

        public override string ToString()
        {
            return "[Web Device: Device ID='" + DeviceId + "']";
        }

        /// <summary>
        /// The hash is taken from DeviceId, so equal instances always share a hash.
        /// </summary>
        public override int GetHashCode()
        {        
            return DeviceId.GetHashCode();
        }
    }
}
