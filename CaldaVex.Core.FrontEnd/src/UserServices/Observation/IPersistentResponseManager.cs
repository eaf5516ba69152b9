namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    using System;
    using System.Threading.Tasks;
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.Connection;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

    /// <summary>
    /// Contract of <see cref="PersistentResponseManager"/>, as its callers use it.
    /// </summary>
    internal interface IPersistentResponseManager
    {
        /// <summary>
        /// Raised when a persistent response has not been successfully sent to the FTI client or server.
        ///
        /// Note: There is no guarantee that sender of this event will be for response that has failed.
        /// </summary>
        event EventHandler<PersistentResponseEventArgs> PersistentResponseSendFailed;

        /// <summary>
        /// Raised when a persistent response has been successfully sent to the FTI client or server.
        ///
        /// Note: There is no guarantee that sender of this event will be for response that was sent.
        /// </summary>
        event EventHandler<PersistentResponseEventArgs> PersistentResponseSent;

        /// <summary>
        /// Sends a persistent response to the FTI client or server and raises the matching event.
        /// </summary>
        /// <param name="persistentResponse">The persistent response to send to the client or server.</param>
        /// <exception cref="ArgumentNullException"><paramref name="persistentResponse" /> is <see langword="null" />.</exception>
        void SendPersistentResponse(IPersistentResponse persistentResponse);
    }
}
