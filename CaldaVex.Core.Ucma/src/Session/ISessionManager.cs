using System;
using System.Security.Claims;
using System.Threading.Tasks;

using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.Ucma.Session
{
    /// <summary>
    /// Defines methods for logging the local user onto and off of the underlying collaboration platform.
    /// </summary>
    internal interface ISessionManager : IDisposable
    {
        /// <summary>
        /// Raised when the session drops after logon.
        /// </summary>
        event EventHandler<DisconnectedEventArgs> Disconnected;

        UcmaConnectorSessionState SessionState { get; }

        /// <summary>
        /// The initial presence is optional; isAudioSupported shapes what gets published at logon.
        /// </summary>
        Task<LogOnResult> LogOnAsync(ClaimsIdentity claimsIdentity, PresenceState? initialPresenceState, bool isAudioSupported);
        Task LogOffAsync();
    }
}
