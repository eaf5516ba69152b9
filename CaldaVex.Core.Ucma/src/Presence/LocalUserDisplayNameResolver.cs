/*
 * Stores each display name assigned through the write-only DisplayName setter as the resolver's
 * Dependency, so publishing a name and resolving it share one value.
 */
namespace CaldaVex.Core.Ucma.Presence
{
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Ucma.Session;

    internal sealed class LocalUserDisplayNameResolver : AbstractDependencyResolver<string>, IDisplayNamePublisher<string>
    {
        public string DisplayName
        {
            set { this.Dependency = value; }
        }
    }
}
