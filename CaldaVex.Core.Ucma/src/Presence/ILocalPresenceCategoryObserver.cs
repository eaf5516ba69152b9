/*
 * Disposable contract that raises an event carrying the presence categories received for the local
 * user.
 */
using System;

using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface ILocalPresenceCategoryObserver : IDisposable
    {
        event EventHandler<PresenceCategoriesReceivedEventArgs> LocalPresenceCategoriesReceived;
    }
}
