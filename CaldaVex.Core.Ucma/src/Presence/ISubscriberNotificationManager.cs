/*
 * Disposable contract that raises an event when a subscriber notification is received.
 */
using System;

using CaldaVex.Core.Collaboration.Connectors;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface ISubscriberNotificationManager : IDisposable
    {
        event EventHandler<SubscriberNotificationEventArgs> SubscriberNotificationReceived;
    }
}
