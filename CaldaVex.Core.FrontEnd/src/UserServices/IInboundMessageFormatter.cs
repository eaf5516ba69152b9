namespace CaldaVex.Core.FrontEnd.UserServices
{
    /// <summary>
    /// Formats the messages a session receives for one kind of device; an
    /// <see cref="IInboundMessageFormatterFactory"/> picks it per device identifier.
    /// </summary>
    internal interface IInboundMessageFormatter
    {
    }
}
