using System.Linq;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Properties;

namespace CaldaVex.Core.ManagementTool.Views
{
    /// <summary>
    /// Represents constant values shared by all view implementations.
    /// </summary>
    internal static class ViewConstants
    {
        #region Public fields
        /// <summary>
        /// The time in milliseconds that must elapse before the view is displayed.
        /// </summary>
        public const int InitialShowDelayMilliseconds = 500;
        #endregion
        #region Public properties
        #region Miscellaneous
        /// <summary>
        /// Gets the full version of <see cref="CaldaVex.Core.ManagementTool"/>.
        /// </summary>
        /// <returns>
        /// The informational version associated with the current version of
        /// <see cref="CaldaVex.Core.ManagementTool"/>.
        /// </returns>
        /// <remarks>
        /// This value will not be available unless the etry assembly metadata
        /// is explicitly provided.
        /// </remarks>
        public static string FullVersion => EnvironmentInfo.EntryAssemblyInformationalVersion
            ?? Properties.TextResources.UnknownVersionDescription;

        /// <summary>
        /// Gets the three major version components of <see cref="CaldaVex.Core.ManagementTool"/>.
        /// </summary>
        /// <returns>
        /// The three major version components associated with the current version of
        /// <see cref="CaldaVex.Core.ManagementTool"/>.
        /// </returns>
        /// <remarks>
        /// The value may be prefixed with the pre-release identifier if such an identifer is
        /// available.
        /// </remarks>
        public static string ShortVersion
        {
            get
            {
                string version = EnvironmentInfo.EntryAssemblyVersion;
                // With no version available the placeholder text is returned instead of null, so
                // callers can show the result directly.
                if (version == null)
                {
                    return Properties.TextResources.UnknownVersionDescription;
                }

                // Empty segments are dropped, so "1..2" counts as two parts.
                string[] parts = version.Split(new[] { '.' },
                                               System.StringSplitOptions.RemoveEmptyEntries);

                // A single part such as "7" cannot give a major.minor pair, so it is reported as
                // unknown too.
                if (parts.Length < 2)
                {
                    return Properties.TextResources.UnknownVersionDescription;
                }

                // Take all the version parts until we encounter the first 0.
                var versionParts = parts.Take(2)
                                        .Concat(parts.Skip(2)
                                                     .TakeWhile(versionPart => !versionPart.Equals("0", System.StringComparison.Ordinal)));

                return string.Join(".", versionParts);
            }
        }
        #endregion
        #endregion
    }
}
