using System;

namespace CaldaVex.Core.Common.Optional
{
    /// <summary>
    /// A value that may be absent. The default instance is empty.
    /// </summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    public struct Optional<T>
    {
        private readonly T value;

        /// <summary>
        /// Initializes a new instance of the <see cref="Optional{T}"/> struct that holds a value.
        /// </summary>
        /// <param name="value">The value.</param>
        public Optional(T value)
        {
            this.value = value;
            HasValue = true;
        }

        /// <summary>
        /// Gets an empty instance.
        /// </summary>
        public static Optional<T> None => default(Optional<T>);

        /// <summary>
        /// Gets a value indicating whether a value is held.
        /// </summary>
        public bool HasValue { get; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown when no value is held.</exception>
        public T Value
        {
            get
            {
                if (!HasValue)
                {
                    throw new InvalidOperationException("The optional holds no value.");
                }

                return value;
            }
        }

        /// <summary>
        /// Makes an optional that holds a value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static implicit operator Optional<T>(T value)
        {
            return new Optional<T>(value);
        }

        public override string ToString()
        {
            return HasValue ? Convert.ToString(value) : "<none>";
        }
    }
}
