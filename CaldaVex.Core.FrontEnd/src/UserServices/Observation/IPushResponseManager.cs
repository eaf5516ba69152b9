namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    using CaldaVex.Core.FrontEnd.UserServices.Connection;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

    /// <summary>
    /// Sends push responses through the session's current push connection, if it has one.
    /// </summary>
    internal interface IPushResponseManager
    {
        /// <summary>
        /// Gets or sets the push connection responses go through; <see langword="null" /> turns
        /// push delivery off.
        /// </summary>
        IPushConnection PushConnection { get; set; }

        /// <summary>
        /// Sends a push response with its platform options. Without a push connection the response
        /// is dropped; a failed send is logged and not retried.
        /// </summary>
        /// <param name="pushResponse">The push response to send.</param>
        /// <param name="options">The platform options of the notification (may be <see langword="null" />).</param>
        void SendPushResponse(IPushResponse pushResponse, IPushNotificationOptions options);
    }
}
