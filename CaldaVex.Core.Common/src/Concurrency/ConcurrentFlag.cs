using System.Threading;

namespace CaldaVex.Core.Common.Concurrency
{
    /// <summary>
    /// A flag that can be set once; of any number of threads that try to set it, exactly one succeeds.
    /// </summary>
    public class ConcurrentFlag
    {
        private int isSet;

        /// <summary>
        /// Gets a value indicating whether the flag has been set.
        /// </summary>
        public bool IsSet => Volatile.Read(ref isSet) != 0;

        /// <summary>
        /// Atomically sets the flag.
        /// </summary>
        /// <returns>True for the one call that set the flag, false when it was already set.</returns>
        public bool TrySet()
        {
            return Interlocked.Exchange(ref isSet, 1) == 0;
        }
    }
}
