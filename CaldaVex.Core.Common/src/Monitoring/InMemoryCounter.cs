using System.Threading;

namespace CaldaVex.Core.Common.Monitoring
{
    /// <summary>
    /// An <see cref="ICounter"/> that keeps its value in memory (there are no operating system performance counters
    /// to publish to); it is safe to use from any thread.
    /// </summary>
    public class InMemoryCounter : ICounter
    {
        private long value;

        /// <summary>
        /// Constructs a new <see cref="InMemoryCounter"/> with the given name and a value of zero.
        /// </summary>
        /// <param name="name">The name of the counter, for display.</param>
        public InMemoryCounter(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Gets the name of the counter.
        /// </summary>
        public string Name { get; }

        /// <see cref="ICounter.RawValue"/>
        public long RawValue
        {
            get { return Interlocked.Read(ref value); }
            set { Interlocked.Exchange(ref this.value, value); }
        }

        /// <see cref="ICounter.Increment()"/>
        public void Increment()
        {
            Interlocked.Increment(ref value);
        }

        /// <see cref="ICounter.Increment(long)"/>
        public void Increment(long amount)
        {
            Interlocked.Add(ref value, amount);
        }

        /// <see cref="ICounter.Decrement()"/>
        public void Decrement()
        {
            Interlocked.Decrement(ref value);
        }

        /// <see cref="ICounter.Decrement(long)"/>
        public void Decrement(long amount)
        {
            Interlocked.Add(ref value, -amount);
        }

        /// <summary>
        /// Does nothing: the value lives in memory only.
        /// </summary>
        public void Dispose()
        {
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Counter: Name='{Name}', Value='{RawValue}']";
        }
    }
}
