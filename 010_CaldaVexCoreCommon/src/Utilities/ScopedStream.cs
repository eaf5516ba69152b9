using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// A stream that holds a scope (such as an access scope) for as long as it is open: disposing the
    /// stream disposes the wrapped stream and then the scope.
    /// </summary>
    public sealed class ScopedStream : Stream
    {
        private readonly Stream stream;
        private readonly IDisposable scope;
        private int disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopedStream"/> class.
        /// </summary>
        /// <param name="stream">The wrapped stream.</param>
        /// <param name="scope">The scope held while the stream is open.</param>
        public ScopedStream(Stream stream, IDisposable scope)
        {
            AssertionHelper.NotNull(stream, nameof(stream));
            AssertionHelper.NotNull(scope, nameof(scope));

            this.stream = stream;
            this.scope = scope;
        }

        public override bool CanRead => stream.CanRead;

        public override bool CanSeek => stream.CanSeek;

        public override bool CanWrite => stream.CanWrite;

        public override long Length => stream.Length;

        public override long Position
        {
            get => stream.Position;
            set => stream.Position = value;
        }

        public override void Flush() => stream.Flush();

        public override Task FlushAsync(CancellationToken cancellationToken) => stream.FlushAsync(cancellationToken);

        public override int Read(byte[] buffer, int offset, int count) => stream.Read(buffer, offset, count);

        public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken) => stream.ReadAsync(buffer, offset, count, cancellationToken);

        public override long Seek(long offset, SeekOrigin origin) => stream.Seek(offset, origin);

        public override void SetLength(long value) => stream.SetLength(value);

        public override void Write(byte[] buffer, int offset, int count) => stream.Write(buffer, offset, count);

        public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken) => stream.WriteAsync(buffer, offset, count, cancellationToken);

        public override string ToString()
        {
            return "[Scoped Stream: Stream='" + stream + "', Scope='" + scope + "']";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Interlocked.Exchange(ref disposed, 1) == 0)
            {
                try
                {
                    stream.Dispose();
                }
                finally
                {
                    scope.Dispose();
                }
            }

            base.Dispose(disposing);
        }
    }
}
