using System.Threading.Tasks;
using JetBrains.Annotations;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Defines an interface for an environment to which custom preferences can be written.
    /// </summary>
    public interface IWritableCustomPreferencesEnvironment
    {
        /// <summary>
        ///     Saves the custom preference with the specified key.
        /// </summary>
        /// <param name="preferenceKey">The preference key.</param>
        /// <param name="preferenceValue">The preference value.</param>
        /// <returns>
        ///     A task which represents the asynchronous operation.
        /// </returns>
        [NotNull]
        Task SaveCustomPreferenceAsync([NotNull] string preferenceKey, string preferenceValue);
    }
}
