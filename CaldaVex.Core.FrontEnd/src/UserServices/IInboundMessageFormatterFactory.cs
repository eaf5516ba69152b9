/*
 * Internal factory that picks an inbound message formatter for a device identifier.
 */
namespace CaldaVex.Core.FrontEnd.UserServices
{
    internal interface IInboundMessageFormatterFactory
    {
        IInboundMessageFormatter GetInboundMessageFormatter(IDeviceIdentifier deviceIdentifier);
    }
}
