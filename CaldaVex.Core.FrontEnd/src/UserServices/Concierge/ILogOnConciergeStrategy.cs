/*
 * Pairs a CanHandle check with GetDeviceIdentifier, which maps a protocol device id to a device
 * identifier.
 */
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;

namespace CaldaVex.Core.FrontEnd.UserServices.Concierge
{
    public interface ILogOnConciergeStrategy
    {
        bool CanHandle(IDeviceId deviceId);
        IDeviceIdentifier GetDeviceIdentifier(IDeviceId deviceId);
    }
}
