using System;
using System.Diagnostics;
using JetBrains.Annotations;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors.CustomPreferences
{
    /// <summary>
    /// An environment that represents a key-user ID pair.
    /// </summary>
    public sealed class CustomPreferencesKeyUserIdPairEnvironment
    {
        /// <summary>
        /// Creates an instance of this type with the given arguments.
        /// </summary>
        /// <param name="preferencesKey">The preferences key. This is required.</param>
        /// <param name="userId">The user ID. This is required.</param>
        /// <exception cref="ArgumentNullException">Raised when any the arguments are <c>null</c>.</exception>
        public CustomPreferencesKeyUserIdPairEnvironment([NotNull] string preferencesKey, [NotNull] string userId)
        {
            // Both parts are required because the reader builds the preference file path from the
            // user ID and the key together.
            AssertionHelper.NotNull(preferencesKey, "preferencesKey");
            AssertionHelper.NotNull(userId, "userId");

            PreferencesKey = preferencesKey;
            UserId = userId;
        }


        /// <summary>
        /// Gets the preferences key.
        /// </summary>
        public string PreferencesKey { [DebuggerHidden] get; }

        /// <summary>
        /// Gets the user ID.
        /// </summary>
        public string UserId { [DebuggerHidden] get; }


        /// <summary>
        /// Gets a human-readable <see cref="string"/> representation of this instance.
        /// </summary>
        /// <returns>The human-readable <see cref="string"/> representation of this instance.</returns>
        public override string ToString()
        {
            // This text shows up in log and error messages throughout the loading and reading
            // code, so it names both parts.
            return "[Custom Preferences Key Environment: User ID='" + UserId + "', Preferences Key='" + PreferencesKey + "']";
        }
    }
}
