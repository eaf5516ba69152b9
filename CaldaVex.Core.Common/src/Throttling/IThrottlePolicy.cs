using System;

namespace CaldaVex.Core.Common.Throttling
{
    /// <summary>
    /// A policy that limits how many operations may be under way; once disposed it refuses to begin operations
    /// by throwing <see cref="ObjectDisposedException"/>.
    /// </summary>
    public interface IThrottlePolicy : IDisposable
    {
    }
}
