using System;

namespace CaldaVex.Core.Common.Monitoring
{
    /// <summary>
    /// A performance counter: a number that is raised, lowered or set as the program works.
    /// </summary>
    public interface ICounter : IDisposable
    {
        /// <summary>
        /// Gets or sets the value of the counter.
        /// </summary>
        long RawValue { get; set; }

        /// <summary>
        /// Raises the counter by one.
        /// </summary>
        void Increment();

        /// <summary>
        /// Raises the counter by <paramref name="value"/>.
        /// </summary>
        /// <param name="value">The amount to add.</param>
        void Increment(long value);

        /// <summary>
        /// Lowers the counter by one.
        /// </summary>
        void Decrement();

        /// <summary>
        /// Lowers the counter by <paramref name="value"/>.
        /// </summary>
        /// <param name="value">The amount to subtract.</param>
        void Decrement(long value);
    }
}
