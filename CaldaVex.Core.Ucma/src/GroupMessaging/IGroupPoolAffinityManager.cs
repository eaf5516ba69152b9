using System;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
    /// <summary>
    /// Keeps the cache of which group chat pool hosts each group for as long as the connector
    /// lives; disposing it releases the cache.
    /// </summary>
    internal interface IGroupPoolAffinityManager : IDisposable
    {
    }
}
