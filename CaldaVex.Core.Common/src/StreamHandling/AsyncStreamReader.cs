using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.StreamHandling
{
    /// <summary>
    /// Reads streams as text without blocking, through a buffer of a fixed size.
    /// </summary>
    public sealed class AsyncStreamReader : IAsyncStreamReader
    {
        /// <summary>
        /// The buffer size used when none is given.
        /// </summary>
        public const int DefaultBufferSize = 4096;

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncStreamReader"/> class with the default buffer size.
        /// </summary>
        public AsyncStreamReader()
            : this(DefaultBufferSize)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncStreamReader"/> class.
        /// </summary>
        /// <param name="bufferSize">The size of the read buffer in bytes.</param>
        public AsyncStreamReader(int bufferSize)
        {
            AssertionHelper.InRange(1, int.MaxValue, bufferSize, nameof(bufferSize));

            BufferSize = bufferSize;
        }

        /// <summary>
        /// Gets the size of the read buffer in bytes.
        /// </summary>
        public int BufferSize { get; }

        /// <inheritdoc />
        public async Task<string> ReadToEndAsync(Stream stream, Encoding encoding, bool detectEncodingFromByteOrderMarks, bool leaveOpen)
        {
            AssertionHelper.NotNull(stream, nameof(stream));
            AssertionHelper.NotNull(encoding, nameof(encoding));

            try
            {
                using (StreamReader reader = new StreamReader(stream, encoding, detectEncodingFromByteOrderMarks, BufferSize, leaveOpen))
                {
                    return await reader.ReadToEndAsync().ConfigureAwait(false);
                }
            }
            catch (Exception exception) when (exception is IOException && !(exception is StreamHandlingException) || exception is DecoderFallbackException || exception is ObjectDisposedException || exception is NotSupportedException)
            {
                throw new StreamHandlingException("Could not read the stream to its end.", exception);
            }
        }

        public override string ToString()
        {
            return string.Format("[Async Stream Reader: Buffer Size='{0}']", BufferSize);
        }
    }
}
