/*
 * Wraps a web device ID string as a user-services device identifier. The constructor asserts the
 * ID is not null, and the hash code is taken from that string.
 */
namespace CaldaVex.Core.FrontEnd.Web
{
    using Common.Runtime;
    using System;
    using UserServices;

    public sealed class WebDeviceIdentifier : IDeviceIdentifier, IEquatable<IDeviceIdentifier>
    {
        public WebDeviceIdentifier(string deviceId)
        {
            AssertionHelper.NotNull(deviceId, "deviceId");

            DeviceId = deviceId;
        }

        public string DeviceId { get; }
        
        public bool Equals(IDeviceIdentifier other)
        {
            // Equality is reference identity: two instances holding the same device ID string are
            // not equal.
            return object.ReferenceEquals(this, other);
        }

        public override bool Equals(object obj)
        {
            // An object that is not an IDeviceIdentifier becomes null here, and the reference
            // comparison against null yields false.
            IDeviceIdentifier deviceId = obj as IDeviceIdentifier;

            return Equals(deviceId);
        }

        public override string ToString()
        {
            return "[Web Device: Device ID='" + DeviceId + "']";
        }

        public override int GetHashCode()
        {        
            return DeviceId.GetHashCode();
        }
    }
}
