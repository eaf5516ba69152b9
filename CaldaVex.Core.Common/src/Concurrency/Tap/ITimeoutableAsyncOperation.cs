namespace CaldaVex.Core.Common.Concurrency.Tap
{
    /// <summary>
    /// An <see cref="IAsyncOperation{TResult}"/> that ends with a <see cref="System.TimeoutException"/> when it
    /// has not completed within its timeout.
    /// </summary>
    /// <typeparam name="TResult">The type of the result.</typeparam>
    public interface ITimeoutableAsyncOperation<TResult> : IAsyncOperation<TResult>
    {
    }
}
