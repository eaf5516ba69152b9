using System;

namespace CaldaVex.Core.Common.Concurrency.Tap
{
    /// <summary>
    /// Holds either the value gathered for one key of an incremental operation or the error that key ended with.
    /// </summary>
    /// <typeparam name="TValue">The type of the value.</typeparam>
    public sealed class ValueOrError<TValue>
    {
        private readonly TValue value;

        /// <summary>
        /// Constructs a new <see cref="ValueOrError{TValue}"/> holding a value.
        /// </summary>
        /// <param name="value">The value.</param>
        public ValueOrError(TValue value)
        {
            this.value = value;
            HasValue = true;
        }

        internal ValueOrError(Exception error)
        {
            Error = error;
        }

        /// <summary>
        /// Gets a value indicating whether a value is held rather than an error.
        /// </summary>
        public bool HasValue { get; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown if an error is held rather than a value.</exception>
        public TValue Value
        {
            get
            {
                if (!HasValue)
                {
                    throw new InvalidOperationException("Cannot get the value as an error is held instead. See the inner exception for details.", Error);
                }

                return value;
            }
        }

        internal Exception Error { get; }

        /// <inheritdoc />
        public override string ToString()
        {
            return HasValue ? $"[Value: '{value}']" : $"[Error: '{Error?.Message}']";
        }
    }
}
