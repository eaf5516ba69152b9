using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Desktop
{
    /// <summary>
    /// Provides a preferences package for the desktop groups model which provides preferences for storing
    /// the groups as they exist on the users desktop.
    /// </summary>
    internal sealed class DesktopGroupsPackage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DesktopGroupsPackage"/> type.
        /// </summary>
        /// <param name="desktopGroups">The collection of desktop groups in the model.</param>
        /// <exception cref="ArgumentNullException"><paramref name="desktopGroups"/> is <see langword="null"/>.</exception>
        public DesktopGroupsPackage(IEnumerable<DesktopGroup> desktopGroups)
        {
            // The groups are kept by reference and not copied, so they must not be changed after
            // the package is built.
            AssertionHelper.NotNull(desktopGroups, "desktopGroups");

            DesktopGroups = desktopGroups;
        }

        /// <summary>
        /// Retrieves the desktop groups in the package.
        /// </summary>
        public IEnumerable<DesktopGroup> DesktopGroups { get; }
    }
}
