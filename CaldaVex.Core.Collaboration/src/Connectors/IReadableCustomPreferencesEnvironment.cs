using System.Threading.Tasks;
using JetBrains.Annotations;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Defines an interface for an environment from which custom preferences can be read.
    /// </summary>
    public interface IReadableCustomPreferencesEnvironment
    {
        /// <summary>
        ///     Loads the custom preference with the specified key.
        /// </summary>
        /// <param name="preferenceKey">The preference key.</param>
        /// <returns>
        ///     A task which encapsulates the preference value.
        /// </returns>
        [NotNull]
        Task<string> LoadCustomPreferenceAsync([NotNull] string preferenceKey);
    }
}
