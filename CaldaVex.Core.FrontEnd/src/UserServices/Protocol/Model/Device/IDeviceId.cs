namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device
{
    /// <summary>
    /// The device ID a client sends when it logs on. Each device family has its own concrete type,
    /// and the log-on concierge strategies pick the ones they handle by type.
    /// </summary>
    public interface IDeviceId
    {
    }
}
