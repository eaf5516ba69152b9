using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Concurrency.Tap
{
    /// <summary>
    /// The outcome of an incremental operation: a value or an error per key, and the errors that concern no one key.
    /// </summary>
    /// <typeparam name="TKey">The type of the keys.</typeparam>
    /// <typeparam name="TValue">The type of the values.</typeparam>
    public sealed class IncrementalOperationResult<TKey, TValue>
    {
        /// <summary>
        /// Constructs a new <see cref="IncrementalOperationResult{TKey,TValue}"/>.
        /// </summary>
        /// <param name="values">The values by key.</param>
        /// <param name="errors">The errors by key.</param>
        /// <param name="globalErrors">The errors that concern no one key.</param>
        /// <exception cref="ArgumentNullException">Thrown if any parameter is null.</exception>
        public IncrementalOperationResult(IReadOnlyDictionary<TKey, TValue> values, IReadOnlyDictionary<TKey, Exception> errors, IEnumerable<Exception> globalErrors)
        {
            AssertionHelper.NotNull(values, nameof(values));
            AssertionHelper.NotNull(errors, nameof(errors));
            AssertionHelper.NotNull(globalErrors, nameof(globalErrors));

            Values = values;
            Errors = errors;
            GlobalErrors = globalErrors.ToList();
        }

        /// <summary>
        /// Gets the values by key.
        /// </summary>
        public IReadOnlyDictionary<TKey, TValue> Values { get; }

        /// <summary>
        /// Gets the errors by key.
        /// </summary>
        public IReadOnlyDictionary<TKey, Exception> Errors { get; }

        /// <summary>
        /// Gets the errors that concern no one key.
        /// </summary>
        public IEnumerable<Exception> GlobalErrors { get; }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Incremental Operation Result: Values='{Values.Count}', Errors='{Errors.Count}', Global Errors='{GlobalErrors.Count()}']";
        }
    }
}
