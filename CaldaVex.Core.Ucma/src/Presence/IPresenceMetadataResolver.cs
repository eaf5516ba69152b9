/*
 * Contract that builds a user's metadata items from wrapped presence pieces and the raw
 * categories. The pieces are the contact card, the personal and out-of-office notes, the source
 * network and the aggregated state.
 */
using System.Collections.Generic;

using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface IPresenceMetadataResolver
    {
        IEnumerable<IUserMetadata> ExtractMetadata(string userId, WrappedContactCard contactCard, WrappedNote personalNote, WrappedNote outOfOfficeNote,
            WrappedSourceNetwork sourceNetwork, WrappedAggregatedPresenceState aggregatedPresenceState, IEnumerable<IWrappedPresenceCategoryWithMetadata> presenceCategories);
    }
}
