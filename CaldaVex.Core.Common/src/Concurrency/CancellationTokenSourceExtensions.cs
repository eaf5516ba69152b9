using System;
using System.Threading;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Concurrency
{
    /// <summary>
    /// Helpers for <see cref="CancellationTokenSource"/>.
    /// </summary>
    public static class CancellationTokenSourceExtensions
    {
        /// <summary>
        /// Cancels the source and then disposes it; a source that is already disposed is left alone.
        /// </summary>
        /// <param name="cancellationTokenSource">The source to cancel and dispose.</param>
        public static void CancelAndDispose(this CancellationTokenSource cancellationTokenSource)
        {
            AssertionHelper.NotNull(cancellationTokenSource, nameof(cancellationTokenSource));

            try
            {
                cancellationTokenSource.Cancel();
            }
            catch (ObjectDisposedException)
            {
                return;
            }

            cancellationTokenSource.Dispose();
        }
    }
}
