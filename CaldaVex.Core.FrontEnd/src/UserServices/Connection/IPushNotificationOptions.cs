namespace CaldaVex.Core.FrontEnd.UserServices.Connection
{
    /// <summary>
    /// Platform-specific options that go with a push response to an
    /// <see cref="IPushConnection"/>, for instance whether the device shows an alert.
    /// </summary>
    public interface IPushNotificationOptions
    {
    }
}
