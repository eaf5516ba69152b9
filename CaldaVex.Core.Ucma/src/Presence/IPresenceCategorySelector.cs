/*
 * Contract for picking one wrapped presence category by name from a sequence, given a preferred
 * container id.
 */
using System.Collections.Generic;

using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface IPresenceCategorySelector
    {
        IWrappedPresenceCategoryWithMetadata SelectPresenceCategory(IEnumerable<IWrappedPresenceCategoryWithMetadata> categories, string categoryName, int preferredContainerId);
        /// <summary>
        /// This overload also takes an instance id, in addition to the name and the preferred
        /// container id.
        /// </summary>
        IWrappedPresenceCategoryWithMetadata SelectPresenceCategory(IEnumerable<IWrappedPresenceCategoryWithMetadata> categories, string categoryName, int preferredContainerId, long instanceId);
    }
}
