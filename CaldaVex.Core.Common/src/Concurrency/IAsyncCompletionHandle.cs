namespace CaldaVex.Core.Common.Concurrency
{
    /// <summary>
    /// A handle that the receiver of some work sets once it has finished with that work.
    /// </summary>
    public interface IAsyncCompletionHandle
    {
        /// <summary>
        /// Marks the work as completed; calls after the first have no effect.
        /// </summary>
        void SetAsCompleted();
    }
}
