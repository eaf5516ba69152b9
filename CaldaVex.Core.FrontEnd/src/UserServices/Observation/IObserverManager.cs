namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    using System;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.FrontEnd.UserServices.Connection;
    using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
    using CaldaVex.Core.FrontEnd.UserServices.Model;

    /// <summary>
    /// Contract of <see cref="ObserverManager"/>, as its callers use it.
    /// </summary>
    internal interface IObserverManager : IDisposable
    {
        /// <summary>
        /// Gets the push observer.
        /// </summary>
        /// <value>The push observer or <see langword="null" /> if none exists.</value>
        IPushObserver PushObserver { get; }

        /// <summary>
        /// Gets the persistent observer.
        /// </summary>
        /// <value>The persistent observer or <see langword="null" /> if none exists.</value>
        IPersistentObserver PersistentObserver { get; }

        /// <summary>
        /// Sets the persistent observer.
        /// </summary>
        /// <param name="persistentConnection">The persistent connection.</param>
        /// <param name="synchronizationId">The initial synchronization ID to use for observation or <see langword="null" /> if delta repository based observation will be used instead.</param>
        /// <returns><see langword="true" /> if the persistent observer was set, <see langword="false" /> if the connection monitor refused to set the connection.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="persistentConnection" /> is <see langword="null" />.</exception>
        /// <exception cref="ObjectDisposedException">The instance has been disposed.</exception>
        bool SetPersistentObserver(IPersistentConnection persistentConnection, long? synchronizationId);
    }
}
