using System.Linq;

namespace CaldaVex.Core.Common.Concurrency
{
    /// <summary>
    /// An <see cref="IAsyncCompletionHandle"/> that completes each of the handles it holds; null handles are skipped.
    /// </summary>
    public sealed class CompositeAsyncCompletionHandle : AsyncCompletionHandle
    {
        private readonly IAsyncCompletionHandle[] completionHandles;

        /// <summary>
        /// Constructs a new <see cref="CompositeAsyncCompletionHandle"/> over the given handles.
        /// </summary>
        /// <param name="completionHandles">The handles to complete; null entries are skipped.</param>
        public CompositeAsyncCompletionHandle(params IAsyncCompletionHandle[] completionHandles)
        {
            this.completionHandles = (completionHandles ?? new IAsyncCompletionHandle[0]).Where(handle => handle != null).ToArray();
        }

        /// <see cref="AsyncCompletionHandle.OnCompleted"/>
        protected override void OnCompleted()
        {
            foreach (IAsyncCompletionHandle completionHandle in completionHandles)
            {
                completionHandle.SetAsCompleted();
            }
        }
    }
}
