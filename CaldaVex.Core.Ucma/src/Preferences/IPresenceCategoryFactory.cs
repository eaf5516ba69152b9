/*
 * Wraps a presence category setting into a presence category with metadata.
 */
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Preferences
{
    internal interface IPresenceCategoryFactory<in TPresenceCategoryValue>
        where TPresenceCategoryValue : IPresenceCategorySetting
    {
        IWrappedPresenceCategoryWithMetadata CreatePresenceCategory(TPresenceCategoryValue presenceCategoryValue);
    }
}
