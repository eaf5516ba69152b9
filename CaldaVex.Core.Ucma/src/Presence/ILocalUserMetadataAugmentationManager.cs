/*
 * Disposable contract with one entry point for local user metadata updates and one event for
 * received user metadata.
 */
using System;

using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface ILocalUserMetadataAugmentationManager : IDisposable
    {
        event EventHandler<UserMetadataReceivedEventArgs> UserMetadataReceived;

        void ProcessUserMetadataUpdate(IUserMetadataUpdate userMetadataUpdate);
    }
}
