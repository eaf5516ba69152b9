/*
 * Starts a synchronization under a new numeric identifier and later hands out the pending
 * synchronization responses.
 */
using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    internal interface ISynchronizationManager
    {
        void BeginSynchronization(long newSynchronizationId);

        IEnumerable<IPersistentResponse> FlushSynchronizationResponses();
    }
}
