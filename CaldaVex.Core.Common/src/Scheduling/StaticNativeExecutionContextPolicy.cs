using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Scheduling
{
    /// <summary>
    /// Decides the execution context of scheduled work: always the one it was given.
    /// </summary>
    public sealed class StaticNativeExecutionContextPolicy
    {
        /// <summary>
        /// Constructs a new <see cref="StaticNativeExecutionContextPolicy"/>.
        /// </summary>
        /// <param name="executionContext">The execution context of all scheduled work.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="executionContext"/> is null.</exception>
        public StaticNativeExecutionContextPolicy(IExecutionContext executionContext)
        {
            AssertionHelper.NotNull(executionContext, nameof(executionContext));

            ExecutionContext = executionContext;
        }

        /// <summary>
        /// Gets the execution context of all scheduled work.
        /// </summary>
        public IExecutionContext ExecutionContext { get; }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Static Native Execution Context Policy: Execution Context='{ExecutionContext}']";
        }
    }
}
