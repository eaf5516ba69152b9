using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    /// Provides a <see cref="IReadableCustomPreferencesEnvironment"/> that caches custom preferences loaded via an
    /// <see cref="IConnector"/> during sessions.
    /// </summary>
    /// <remarks>
    /// Custom preferences will be loaded at most once per-key.
    /// </remarks>
    public sealed class ReadableCustomPreferencesEnvironment : IReadableCustomPreferencesEnvironment
    {
        /// <summary>
        /// The cache holds tasks rather than values, so concurrent callers for the same key share
        /// one fetch.
        /// </summary>
        private readonly IConnector connector;
        /// <summary>
        /// A plain Dictionary with no locking, so calls must not overlap across threads.
        /// </summary>
        private readonly IDictionary<string, Task<string>> cachedCustomPreferences;

        /// <summary>
        /// Instantiates a new <see cref="ReadableCustomPreferencesEnvironment"/>.
        /// </summary>
        /// <param name="connector">
        /// The connector exposing custom preferences.
        /// </param>
        public ReadableCustomPreferencesEnvironment(IConnector connector)
        {
            AssertionHelper.NotNull(connector, nameof(connector));

            this.connector = connector;
            cachedCustomPreferences = new Dictionary<string, Task<string>>();
        }

        /// <summary>
        /// Asynchronously loads a custom preference value with the supplied key.
        /// </summary>
        /// <param name="preferenceKey">
        /// The key of the preference for which to load the value.
        /// </param>
        /// <returns>
        /// A<see cref="Task{TResult}"/> representing the asynchronous operation where <c>TResult</c> is the value of the
        /// retrieved custom preference, or <c>null</c> if no custom preference was found.
        /// </returns>
        public Task<string> LoadCustomPreferenceAsync(string preferenceKey)
        {
            AssertionHelper.NotNull(preferenceKey, "preferenceKey");

            // A cached task is returned even if it has faulted. A failed load is never retried for
            // that key.
            if (cachedCustomPreferences.ContainsKey(preferenceKey))
            {
                Logger.Verbose("Returning cached custom preferences value for key '{0}' as the preferences have already been loaded.", preferenceKey);

                return cachedCustomPreferences[preferenceKey];
            }

            Logger.Verbose("Performing fetch of custom preferences value for key '{0}' as the preferences have not already been loaded.", preferenceKey);

            // The task is created before it is cached. Code running synchronously inside the fetch
            // cannot see this entry yet.
            var customPreferencesTask = DoLoadCustomPreferenceAsync(preferenceKey);

            // A key that returned null is cached too, so a missing preference is not fetched
            // again.
            cachedCustomPreferences[preferenceKey] = customPreferencesTask;

            return customPreferencesTask;
        }

        /// <summary>
        /// Provides a string representation of the custom preferences environment.
        /// </summary>
        /// <returns>
        /// An <see cref="string"/> representing the underlying custom preferences environment.
        /// </returns>
        public override string ToString()
        {
            return $"[Readable Custom Preferences Environment: Cached Preference Keys='{cachedCustomPreferences.Count}']";
        }

        /// <summary>
        /// Asynchronously loads a custom preference value with the supplied key.
        /// </summary>
        /// <param name="preferenceKey">
        /// The key of the preference for which to load the value.
        /// </param>
        /// <returns>
        /// A <see cref="Task{TResult}"/> representing the asynchronous operation where <c>TResult</c> is the value of the
        /// retrieved custom preference, or <c>null</c> if no custom preference was found.
        /// </returns>
        private async Task<string> DoLoadCustomPreferenceAsync(string preferenceKey)
        {
            AssertionHelper.NotNull(preferenceKey, "preferenceKey");

            // The load asks for exactly one key. The true argument is passed through to the
            // connector unchanged.
            var customPreferences = await connector.LoadCustomPreferencesAsync(preferenceKey.ToEnumerable(), true);

            // A key absent from the result maps to null, which matches "no preference found".
            return customPreferences.ContainsKey(preferenceKey) ? customPreferences[preferenceKey] : null;
        }
    }
}
