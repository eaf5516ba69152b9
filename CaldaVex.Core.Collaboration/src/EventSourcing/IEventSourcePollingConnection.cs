using System;

namespace CaldaVex.Core.Collaboration.EventSourcing
{
    /// <summary>
    /// A connection that polls an event source and publishes new events until it is disposed.
    /// </summary>
    public interface IEventSourcePollingConnection : IDisposable
    {
    }
}
