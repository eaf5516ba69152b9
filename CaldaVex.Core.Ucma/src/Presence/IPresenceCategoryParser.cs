/*
 * Contract that parses one wrapped presence category into a typed value, with CanParse reporting
 * whether a given category is supported.
 */
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface IPresenceCategoryParser<out TCategoryValue>
    {
        TCategoryValue Parse(IWrappedPresenceCategoryWithMetadata presenceCategoryWithMetadata);
        bool CanParse(IWrappedPresenceCategoryWithMetadata presenceCategoryWithMetadata);
    }
}
