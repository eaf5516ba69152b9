/*
 * Log-on strategy for web devices. CanHandle accepts only WebDeviceId inputs, and
 * GetDeviceIdentifier asserts that same type, so callers should check CanHandle first before
 * asking for the identifier.
 */
namespace CaldaVex.Core.FrontEnd.Web
{
    using Common.Runtime;
    using UserServices;
    using UserServices.Concierge;
    using UserServices.Protocol.Model.Device;

    public sealed class WebDeviceLogOnConciergeStrategy : ILogOnConciergeStrategy
    {
        public bool CanHandle(IDeviceId deviceId)
        {
            AssertionHelper.NotNull(deviceId, "deviceId");

            // Any other device id type returns false, leaving it to another strategy.
            return deviceId is WebDeviceId;
        }

        public IDeviceIdentifier GetDeviceIdentifier(IDeviceId deviceId)
        {
            AssertionHelper.OfType(deviceId, typeof(WebDeviceId), "deviceId");

            // The web id's DeviceId is wrapped in a WebDeviceIdentifier.
            return new WebDeviceIdentifier(((WebDeviceId)deviceId).DeviceId);
        }
    }
}
