using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common
{
    /// <summary>
    /// A progress handler that calls its callback at once, on the thread that reports, rather than
    /// posting it to a synchronization context as <see cref="Progress{T}"/> does.
    /// </summary>
    /// <typeparam name="T">The type of the progress values.</typeparam>
    public sealed class SynchronousProgress<T> : IProgress<T>
    {
        private readonly Action<T> callback;

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronousProgress{T}"/> class.
        /// </summary>
        /// <param name="callback">Called with each progress value.</param>
        public SynchronousProgress(Action<T> callback)
        {
            AssertionHelper.NotNull(callback, nameof(callback));

            this.callback = callback;
        }

        /// <inheritdoc/>
        public void Report(T value)
        {
            callback(value);
        }
    }
}
