namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device
{
    /// <summary>
    /// The push token a client sends in its requests. An <see cref="IPushTokenPolicy"/> checks it
    /// and turns it into the push token the push connections use.
    /// </summary>
    public interface IDevicePushToken
    {
    }
}
