/*
 * Contract for pulling the photo identifiers of one user out of a set of wrapped presence
 * categories.
 */
using System.Collections.Generic;

using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface ICategoryDataXmlPhotoIdReader
    {
        IEnumerable<IPhotoId> ReadContent(IEnumerable<IWrappedPresenceCategoryWithMetadata> presenceCategories, string userId);
    }
}
