using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.StreamHandling
{
    /// <summary>
    /// A stream that hands every call on to an inner stream, for streams that watch what passes through.
    /// </summary>
    public abstract class ForwardingStream : Stream
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ForwardingStream"/> class.
        /// </summary>
        /// <param name="innerStream">The stream the calls are handed on to; disposed with this stream.</param>
        protected ForwardingStream(Stream innerStream)
        {
            AssertionHelper.NotNull(innerStream, nameof(innerStream));

            InnerStream = innerStream;
        }

        /// <summary>
        /// Gets the stream the calls are handed on to.
        /// </summary>
        protected Stream InnerStream { get; }

        public override bool CanRead => InnerStream.CanRead;

        public override bool CanSeek => InnerStream.CanSeek;

        public override bool CanWrite => InnerStream.CanWrite;

        public override long Length => InnerStream.Length;

        public override long Position
        {
            get => InnerStream.Position;
            set => InnerStream.Position = value;
        }

        public override void Flush() => InnerStream.Flush();

        public override Task FlushAsync(CancellationToken cancellationToken) => InnerStream.FlushAsync(cancellationToken);

        public override long Seek(long offset, SeekOrigin origin) => InnerStream.Seek(offset, origin);

        public override void SetLength(long value) => InnerStream.SetLength(value);

        public override int Read(byte[] buffer, int offset, int count)
        {
            int read = InnerStream.Read(buffer, offset, count);
            OnRead(read);
            return read;
        }

        public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            int read = await InnerStream.ReadAsync(buffer, offset, count, cancellationToken).ConfigureAwait(false);
            OnRead(read);
            return read;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            OnWrite(count);
            InnerStream.Write(buffer, offset, count);
        }

        public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            OnWrite(count);
            return InnerStream.WriteAsync(buffer, offset, count, cancellationToken);
        }

        /// <summary>
        /// Called after bytes have been read.
        /// </summary>
        /// <param name="count">The number of bytes read.</param>
        protected virtual void OnRead(int count)
        {
        }

        /// <summary>
        /// Called before bytes are written.
        /// </summary>
        /// <param name="count">The number of bytes to write.</param>
        protected virtual void OnWrite(int count)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                InnerStream.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
