using System.IO;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.StreamHandling
{
    /// <summary>
    /// Creates streams that count the bytes passing through them on a counter.
    /// </summary>
    public sealed class PerformanceCounterStreamFactory : IPerformanceCounterStreamFactory
    {
        /// <inheritdoc />
        public Stream CreatePerformanceCounterStream(Stream stream, ICounter counter)
        {
            AssertionHelper.NotNull(stream, nameof(stream));
            AssertionHelper.NotNull(counter, nameof(counter));

            return new PerformanceCounterStream(stream, counter);
        }

        public override string ToString()
        {
            return "[Performance Counter Stream Factory]";
        }

        /// <summary>
        /// A stream that counts the bytes passing through it.
        /// </summary>
        private sealed class PerformanceCounterStream : ForwardingStream
        {
            private readonly ICounter counter;

            public PerformanceCounterStream(Stream innerStream, ICounter counter)
                : base(innerStream)
            {
                this.counter = counter;
            }

            protected override void OnRead(int count)
            {
                if (count > 0)
                {
                    this.counter.Increment(count);
                }
            }

            protected override void OnWrite(int count)
            {
                if (count > 0)
                {
                    this.counter.Increment(count);
                }
            }
        }
    }
}
