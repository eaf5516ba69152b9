/*
 * Builds the repository key for a custom label by prefixing its name, so "Colours" becomes
 * "curtain.Colours"; null is refused, while an empty name yields "curtain.".
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Preferences.Database
{
    internal static class CustomPreferencesLabelNameGenerator
    {
        private const string CustomPreferencesLabelFormat = "curtain.{0}";

        public static string GetLabelName(string customPreferencesName)
        {
            AssertionHelper.NotNull(customPreferencesName, "customPreferencesName");

            return string.Format(CustomPreferencesLabelFormat, customPreferencesName);
        }
    }
}
