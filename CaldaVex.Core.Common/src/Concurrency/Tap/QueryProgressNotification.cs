using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Concurrency.Tap
{
    /// <summary>
    /// Reports the values and errors an incremental operation has gathered since its last report.
    /// </summary>
    /// <typeparam name="TKey">The type of the keys.</typeparam>
    /// <typeparam name="TValue">The type of the values.</typeparam>
    public sealed class QueryProgressNotification<TKey, TValue>
    {
        /// <summary>
        /// Constructs a new <see cref="QueryProgressNotification{TKey,TValue}"/>.
        /// </summary>
        /// <param name="values">The values by key.</param>
        /// <param name="errors">The errors by key.</param>
        /// <exception cref="ArgumentNullException">Thrown if any parameter is null.</exception>
        public QueryProgressNotification(IReadOnlyDictionary<TKey, TValue> values, IReadOnlyDictionary<TKey, Exception> errors)
        {
            AssertionHelper.NotNull(values, nameof(values));
            AssertionHelper.NotNull(errors, nameof(errors));

            Values = values;
            Errors = errors;
        }

        /// <summary>
        /// Gets the values by key.
        /// </summary>
        public IReadOnlyDictionary<TKey, TValue> Values { get; }

        /// <summary>
        /// Gets the errors by key.
        /// </summary>
        public IReadOnlyDictionary<TKey, Exception> Errors { get; }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Query Progress Notification: Values='{Values.Count}', Errors='{Errors.Count}']";
        }
    }
}
