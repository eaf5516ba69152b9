using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace CaldaVex.Core.Common.StreamHandling
{
    /// <summary>
    /// A read buffer over a stream that lets a reader look ahead: at lines, and at the next occurrence of a
    /// delimiter, without taking the bytes from the stream twice.
    /// </summary>
    public sealed class MultipartStreamBuffer
    {
        private readonly Stream stream;
        private byte[] buffer;
        private int start;
        private int end;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipartStreamBuffer"/> class.
        /// </summary>
        /// <param name="stream">The stream to read.</param>
        /// <param name="bufferSize">The initial size of the buffer; it grows when a look-ahead needs more.</param>
        public MultipartStreamBuffer(Stream stream, int bufferSize)
        {
            this.stream = stream;
            this.buffer = new byte[Math.Max(bufferSize, 256)];
        }

        /// <summary>
        /// Gets a value indicating whether the stream has ended.
        /// </summary>
        public bool IsEndOfStream { get; private set; }

        /// <summary>
        /// Gets the number of bytes in the buffer.
        /// </summary>
        public int Available => this.end - this.start;

        /// <summary>
        /// Reads from the stream until the buffer holds at least the given number of bytes or the stream ends.
        /// </summary>
        /// <param name="minimum">The number of bytes wanted.</param>
        /// <returns>A task that completes once the bytes are there or the stream has ended.</returns>
        public async Task FillAsync(int minimum)
        {
            while (Available < minimum && !IsEndOfStream)
            {
                if (this.start > 0)
                {
                    Buffer.BlockCopy(this.buffer, this.start, this.buffer, 0, Available);
                    this.end -= this.start;
                    this.start = 0;
                }

                if (this.end == this.buffer.Length)
                {
                    Array.Resize(ref this.buffer, this.buffer.Length * 2);
                }

                int read = await this.stream.ReadAsync(this.buffer, this.end, this.buffer.Length - this.end).ConfigureAwait(false);

                if (read == 0)
                {
                    IsEndOfStream = true;
                }

                this.end += read;
            }
        }

        /// <summary>
        /// Gets the byte at the given position from the start of the buffer.
        /// </summary>
        public byte PeekAt(int index)
        {
            return this.buffer[this.start + index];
        }

        /// <summary>
        /// Finds the first occurrence of the delimiter among the buffered bytes.
        /// </summary>
        /// <param name="delimiter">The delimiter.</param>
        /// <returns>The position of the delimiter from the start of the buffer, or -1.</returns>
        public int IndexOf(byte[] delimiter)
        {
            for (int i = this.start; i <= this.end - delimiter.Length; i++)
            {
                int j = 0;

                while (j < delimiter.Length && this.buffer[i + j] == delimiter[j])
                {
                    j++;
                }

                if (j == delimiter.Length)
                {
                    return i - this.start;
                }
            }

            return -1;
        }

        /// <summary>
        /// Takes bytes from the buffer.
        /// </summary>
        /// <param name="target">The array to copy them to, or null to drop them.</param>
        /// <param name="offset">The position in the array.</param>
        /// <param name="count">The number of bytes; at most <see cref="Available"/>.</param>
        public void Take(byte[] target, int offset, int count)
        {
            if (target != null)
            {
                Buffer.BlockCopy(this.buffer, this.start, target, offset, count);
            }

            this.start += count;
        }

        /// <summary>
        /// Reads a line that ends with LF (a CR before it is dropped).
        /// </summary>
        /// <returns>A task that completes with the line, or null when the stream has ended.</returns>
        public async Task<string> ReadLineAsync()
        {
            while (true)
            {
                int lineFeed = IndexOf(new[] { (byte)'\n' });

                if (lineFeed >= 0 || IsEndOfStream)
                {
                    if (lineFeed < 0 && Available == 0)
                    {
                        return null;
                    }

                    int length = lineFeed < 0 ? Available : lineFeed;
                    string line = Encoding.UTF8.GetString(this.buffer, this.start, length).TrimEnd('\r');
                    Take(null, 0, lineFeed < 0 ? length : length + 1);

                    return line;
                }

                await FillAsync(Available + 1).ConfigureAwait(false);
            }
        }
    }
}
