using System.IO;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.StreamHandling
{
    /// <summary>
    /// A stream that lets at most a given number of bytes be read from or written to an inner stream and throws
    /// <see cref="StreamHandlingSizeExceededException"/> once more is read or written.
    /// </summary>
    public sealed class BoundedLengthStream : ForwardingStream
    {
        private long length;

        /// <summary>
        /// Initializes a new instance of the <see cref="BoundedLengthStream"/> class.
        /// </summary>
        /// <param name="innerStream">The stream to bound; disposed with this stream.</param>
        /// <param name="maximumLength">The largest number of bytes that may pass.</param>
        public BoundedLengthStream(Stream innerStream, int maximumLength)
            : base(innerStream)
        {
            AssertionHelper.InRange(0, int.MaxValue, maximumLength, nameof(maximumLength));

            MaximumLength = maximumLength;
        }

        /// <summary>
        /// Gets the largest number of bytes that may pass.
        /// </summary>
        public int MaximumLength { get; }

        /// <inheritdoc />
        protected override void OnRead(int count)
        {
            Add(count);
        }

        /// <inheritdoc />
        protected override void OnWrite(int count)
        {
            Add(count);
        }

        public override string ToString()
        {
            return string.Format("[Bounded Length Stream: Maximum Length='{0}', Length='{1}']", MaximumLength, this.length);
        }

        private void Add(int count)
        {
            this.length += count;

            if (this.length > MaximumLength)
            {
                throw new StreamHandlingSizeExceededException(string.Format("The stream exceeded its maximum length of '{0}' bytes.", MaximumLength), MaximumLength);
            }
        }
    }
}
