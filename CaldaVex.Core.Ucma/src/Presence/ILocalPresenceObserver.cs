/*
 * Disposable contract that raises an event with the user metadata received for the local user.
 */
using System;

using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface ILocalPresenceObserver : IDisposable
    {
        event EventHandler<UserMetadataReceivedEventArgs> LocalUserMetadataReceived;
    }
}
