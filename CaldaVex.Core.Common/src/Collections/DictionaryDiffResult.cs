using System.Collections.Generic;

namespace CaldaVex.Core.Common.Collections
{
    /// <summary>
    /// The difference between two dictionaries: the values added, removed and updated.
    /// </summary>
    /// <typeparam name="TValue">The type of the values.</typeparam>
    public sealed class DictionaryDiffResult<TValue>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DictionaryDiffResult{TValue}"/> class.
        /// </summary>
        /// <param name="added">The values under keys only the newer dictionary has.</param>
        /// <param name="removed">The values under keys only the older dictionary has.</param>
        /// <param name="updated">The newer values under keys both have, where the values differ.</param>
        public DictionaryDiffResult(IReadOnlyList<TValue> added, IReadOnlyList<TValue> removed, IReadOnlyList<TValue> updated)
        {
            Added = added;
            Removed = removed;
            Updated = updated;
        }

        /// <summary>
        /// Gets the values under keys only the newer dictionary has.
        /// </summary>
        public IReadOnlyList<TValue> Added { get; }

        /// <summary>
        /// Gets the values under keys only the older dictionary has.
        /// </summary>
        public IReadOnlyList<TValue> Removed { get; }

        /// <summary>
        /// Gets the newer values under keys both dictionaries have, where the values differ.
        /// </summary>
        public IReadOnlyList<TValue> Updated { get; }
    }
}
