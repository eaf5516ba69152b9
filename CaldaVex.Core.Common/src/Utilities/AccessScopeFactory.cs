using System;
using System.Threading;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Creates access scopes, each with a new unique ID, that call back once when they are disposed.
    /// </summary>
    public sealed class AccessScopeFactory
    {
        private readonly IUniqueIdProvider uniqueIdProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessScopeFactory"/> class.
        /// </summary>
        /// <param name="uniqueIdProvider">Provides the scope IDs.</param>
        public AccessScopeFactory(IUniqueIdProvider uniqueIdProvider)
        {
            AssertionHelper.NotNull(uniqueIdProvider, nameof(uniqueIdProvider));

            this.uniqueIdProvider = uniqueIdProvider;
        }

        /// <summary>
        /// Creates an access scope.
        /// </summary>
        /// <param name="purpose">Describes what the access is for.</param>
        /// <param name="onEnded">Called once, when the scope is disposed.</param>
        /// <returns>The scope.</returns>
        public IDisposable CreateScope(string purpose, Action<IDisposable> onEnded)
        {
            AssertionHelper.NotNull(onEnded, nameof(onEnded));

            return new AccessScope(uniqueIdProvider.GetNewUniqueId(), purpose, onEnded);
        }

        public override string ToString()
        {
            return "[Access Scope Factory: Unique ID Provider='" + uniqueIdProvider + "']";
        }

        private sealed class AccessScope : IDisposable
        {
            private readonly string id;
            private readonly string purpose;
            private Action<IDisposable> onEnded;

            public AccessScope(string id, string purpose, Action<IDisposable> onEnded)
            {
                this.id = id;
                this.purpose = purpose;
                this.onEnded = onEnded;
            }

            public void Dispose()
            {
                Interlocked.Exchange(ref onEnded, null)?.Invoke(this);
            }

            public override string ToString()
            {
                return "[Access Scope: ID='" + id + "', Purpose='" + purpose + "']";
            }
        }
    }
}
