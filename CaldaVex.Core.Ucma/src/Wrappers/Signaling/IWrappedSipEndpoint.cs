using CaldaVex.Core.Ucma.Wrappers.Utilities;

using System;

namespace CaldaVex.Core.Ucma.Wrappers.Signaling
{
    /// <summary>
    /// Represents a user agent which can send and/or receive SIP signaling.
    /// Responsible for maintaining registration with SIP proxy servers.
    /// </summary>
    public interface IWrappedSipEndpoint : IWrappedRealTimeEndpoint
    {
        /// <summary>
        /// Raised when the endpoint moves between registration states, together with the reason.
        /// </summary>
        event EventHandler<WrappedRegistrationStateChangedEventArgs>? RegistrationStateChanged;

        /// <summary>
        /// Raised when the endpoint receives a SIP message.
        /// </summary>
        event EventHandler<WrappedMessageReceivedEventArgs>? MessageReceived;

        /// <summary>
        /// Gets the unique identifier of the user agent.
        /// </summary>
        string UuId { get; }
    }
}
