using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Concurrency.Tap
{
    /// <summary>
    /// An operation whose work is a function returning a task; it completes as that task does.
    /// </summary>
    /// <typeparam name="TResult">The type of the result.</typeparam>
    public sealed class WrappedActionAsyncOperation<TResult> : AbstractAsyncOperation<TResult>
    {
        private readonly Func<Task<TResult>> function;

        /// <summary>
        /// Constructs a new <see cref="WrappedActionAsyncOperation{TResult}"/>.
        /// </summary>
        /// <param name="function">The work of the operation, called when processing starts.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="function"/> is null.</exception>
        public WrappedActionAsyncOperation(Func<Task<TResult>> function)
        {
            AssertionHelper.NotNull(function, nameof(function));

            this.function = function;
        }

        /// <see cref="AbstractAsyncOperation{TResult}.DoProcess"/>
        protected override async void DoProcess()
        {
            TResult result;
            try
            {
                result = await function();
            }
            catch (OperationCanceledException)
            {
                Cancel();
                return;
            }
            catch (Exception exception)
            {
                CompleteWithException(exception);
                return;
            }

            CompleteWithResult(result);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Wrapped Action Async Operation: Function='{function.Method.Name}']";
        }
    }
}
