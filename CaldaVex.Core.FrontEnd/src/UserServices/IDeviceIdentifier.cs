namespace CaldaVex.Core.FrontEnd.UserServices
{
    /// <summary>
    /// Identifies the device a session belongs to. Sessions and the pool are keyed by it, so each
    /// implementation supplies value equality and a matching hash code.
    /// </summary>
    public interface IDeviceIdentifier
    {
    }
}
