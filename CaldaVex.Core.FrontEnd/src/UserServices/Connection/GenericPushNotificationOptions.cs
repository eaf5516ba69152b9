namespace CaldaVex.Core.FrontEnd.UserServices.Connection
{
    /// <summary>
    /// Generic push notification options.
    /// </summary>
    public sealed class GenericPushNotificationOptions : IPushNotificationOptions
    {
        /// <summary>
        /// Constructs a <see cref="GenericPushNotificationOptions"/>.
        /// </summary>
        public GenericPushNotificationOptions()
        {
        }
    }
}
