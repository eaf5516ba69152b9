using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.StreamHandling
{
    /// <summary>
    /// Creates streams over the part of a buffered stream that lies before the next delimiter.
    /// </summary>
    public sealed class SubStreamFactory
    {
        /// <summary>
        /// Creates a read-only stream that ends where the delimiter starts; a CR right before the delimiter is not part
        /// of it. The delimiter itself is left in the buffer.
        /// </summary>
        /// <param name="buffer">The buffered stream.</param>
        /// <param name="delimiter">The delimiter.</param>
        /// <returns>The sub-stream.</returns>
        public Stream CreateSubStream(MultipartStreamBuffer buffer, byte[] delimiter)
        {
            AssertionHelper.NotNull(buffer, nameof(buffer));
            AssertionHelper.NotNull(delimiter, nameof(delimiter));

            return new DelimitedSubStream(buffer, delimiter);
        }

        public override string ToString()
        {
            return "[Sub Stream Factory]";
        }

        private sealed class DelimitedSubStream : Stream
        {
            private readonly MultipartStreamBuffer buffer;
            private readonly byte[] delimiter;
            private bool ended;

            public DelimitedSubStream(MultipartStreamBuffer buffer, byte[] delimiter)
            {
                this.buffer = buffer;
                this.delimiter = delimiter;
            }

            public override bool CanRead => true;

            public override bool CanSeek => false;

            public override bool CanWrite => false;

            public override long Length => throw new NotSupportedException();

            public override long Position
            {
                get => throw new NotSupportedException();
                set => throw new NotSupportedException();
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                return ReadAsync(buffer, offset, count, CancellationToken.None).GetAwaiter().GetResult();
            }

            public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
            {
                if (this.ended || count == 0)
                {
                    return 0;
                }

                // Enough look-ahead to see a delimiter, the CR before it and at least one byte besides.
                await this.buffer.FillAsync(this.delimiter.Length + 2).ConfigureAwait(false);

                int delimiterIndex = this.buffer.IndexOf(this.delimiter);
                int readable;

                if (delimiterIndex >= 0)
                {
                    readable = delimiterIndex > 0 && this.buffer.PeekAt(delimiterIndex - 1) == '\r' ? delimiterIndex - 1 : delimiterIndex;

                    if (readable == 0)
                    {
                        this.ended = true;

                        if (delimiterIndex > 0)
                        {
                            this.buffer.Take(null, 0, delimiterIndex);
                        }

                        return 0;
                    }
                }
                else if (this.buffer.IsEndOfStream)
                {
                    // No closing delimiter: the part runs to the end of the stream.
                    readable = this.buffer.Available;

                    if (readable == 0)
                    {
                        this.ended = true;
                        return 0;
                    }
                }
                else
                {
                    // Keep back what may be the start of a delimiter (and the CR before it).
                    readable = this.buffer.Available - this.delimiter.Length;
                }

                int taken = Math.Min(count, readable);
                this.buffer.Take(buffer, offset, taken);

                return taken;
            }

            public override void Flush()
            {
            }

            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

            public override void SetLength(long value) => throw new NotSupportedException();

            public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        }
    }
}
