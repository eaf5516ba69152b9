using System.IO;
using CaldaVex.Core.Common.Monitoring;

namespace CaldaVex.Core.Common.StreamHandling
{
    /// <summary>
    /// Creates streams that count the bytes passing through them.
    /// </summary>
    public interface IPerformanceCounterStreamFactory
    {
        /// <summary>
        /// Wraps a stream so that each byte read from or written to it increments the counter.
        /// </summary>
        /// <param name="stream">The stream to wrap; disposed with the new stream.</param>
        /// <param name="counter">The counter.</param>
        /// <returns>The counting stream.</returns>
        Stream CreatePerformanceCounterStream(Stream stream, ICounter counter);
    }
}
