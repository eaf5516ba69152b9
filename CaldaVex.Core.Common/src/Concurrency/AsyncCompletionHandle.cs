namespace CaldaVex.Core.Common.Concurrency
{
    /// <summary>
    /// An <see cref="IAsyncCompletionHandle"/> that completes once and lets subclasses act on completion.
    /// </summary>
    public class AsyncCompletionHandle : IAsyncCompletionHandle
    {
        private readonly ConcurrentFlag completedFlag = new ConcurrentFlag();

        /// <see cref="IAsyncCompletionHandle.SetAsCompleted"/>
        public void SetAsCompleted()
        {
            if (completedFlag.TrySet())
            {
                OnCompleted();
            }
        }

        /// <summary>
        /// Called once, by the first <see cref="SetAsCompleted"/>.
        /// </summary>
        protected virtual void OnCompleted()
        {
        }
    }
}
