using System;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    /// <summary>
    /// Event arguments carrying a persistent response.
    /// </summary>
    internal sealed class PersistentResponseEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PersistentResponseEventArgs"/> class.
        /// </summary>
        /// <param name="response">The persistent response.</param>
        public PersistentResponseEventArgs(IPersistentResponse response)
        {
            // The response is stored as given; no null check is made here.
            Response = response;
        }

        /// <summary>
        /// Gets the persistent response.
        /// </summary>
        public IPersistentResponse Response { get; }
    }
}
