using System;

using CaldaVex.Core.Collaboration.Connectors;

namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// Responsible for deciding which endpoint should be sending signalling instead of rendering.
    /// </summary>
    public interface IPreferredEndpointManager : IDisposable
    {
        /// <summary>
        /// Raised when the endpoint chosen to send signalling changes.
        /// </summary>
        event EventHandler<ActiveEndpointChangedEventArgs> ActiveEndpointChanged;

        /// <summary>
        /// Marks whether this endpoint is currently active, which the manager weighs when choosing
        /// a preferred endpoint.
        /// </summary>
        void SetActive(bool isEndpointActive);
    }
}
