using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.V162;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V164
{
    /// <summary>
    /// Holds the data contained within a v16.4 mobile desktop groups preferences package.
    /// </summary>
    internal sealed class V164DesktopGroupsPackage
    {
        /// <summary>
        /// Rejects null so readers and converters can always enumerate DesktopGroups; an empty
        /// sequence is allowed. The sequence is kept as given, so a lazy query runs again on each
        /// enumeration.
        /// </summary>
        public V164DesktopGroupsPackage(IEnumerable<V162DesktopGroup> desktopGroups)
        {
            AssertionHelper.NotNull(desktopGroups, nameof(desktopGroups));
            DesktopGroups = desktopGroups;
        }

        /// <summary>
        /// A <see cref="IEnumerable{T}"/> that contains the listed desktop groups.
        /// </summary>
        public IEnumerable<V162DesktopGroup> DesktopGroups { get; }
    }
}
