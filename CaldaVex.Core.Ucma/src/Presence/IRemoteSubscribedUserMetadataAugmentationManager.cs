/*
 * Counterpart of the local augmentation manager for subscribed remote users. Each update arrives
 * with a status of internal, external or non-existent.
 */
using System;

using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface IRemoteSubscribedUserMetadataAugmentationManager : IDisposable
    {
        event EventHandler<UserMetadataReceivedEventArgs> UserMetadataReceived;

        void ProcessUserMetadataUpdate(IUserMetadataUpdate userMetadataUpdate, RemoteUserStatus remoteUserStatus);
    }
}
