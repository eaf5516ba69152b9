namespace CaldaVex.Core.Common.Monitoring
{
    /// <summary>
    /// An <see cref="ICounter"/> that counts nothing, for places where no counter is wanted.
    /// </summary>
    public sealed class EmptyCounter : ICounter
    {
        private EmptyCounter()
        {
        }

        /// <summary>
        /// Gets the one instance.
        /// </summary>
        public static ICounter Counter { get; } = new EmptyCounter();

        /// <summary>
        /// Gets zero; setting it has no effect.
        /// </summary>
        public long RawValue
        {
            get { return 0; }
            set { }
        }

        /// <see cref="ICounter.Increment()"/>
        public void Increment()
        {
        }

        /// <see cref="ICounter.Increment(long)"/>
        public void Increment(long value)
        {
        }

        /// <see cref="ICounter.Decrement()"/>
        public void Decrement()
        {
        }

        /// <see cref="ICounter.Decrement(long)"/>
        public void Decrement(long value)
        {
        }

        /// <see cref="System.IDisposable.Dispose"/>
        public void Dispose()
        {
        }
    }
}
