/*
 * Declares presence services on a local endpoint: a query over target URIs and categories that
 * returns notifications and also takes a result handler. For user endpoints it adds presence-state
 * updates and a reset of user state.
 */
using System;
using System.Collections.Generic;

using System.Threading.Tasks;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public interface IWrappedLocalEndpointPresenceServices
    {
        Task<IEnumerable<WrappedRemotePresentityNotification>> PresenceQueryAsync(IEnumerable<string> targets, IEnumerable<string> categories,
            EventHandler<WrappedRemotePresentitiesNotificationEventArgs> queryResultHandler);
    }

    public interface IWrappedUserEndpointPresenceServices : IWrappedLocalEndpointPresenceServices
    {
        Task UpdatePresenceStateAsync(WrappedPresenceStateType stateType, int availability, IWrappedPresenceActivity activity);

        /// <summary>
        /// This overload adds a WrappedDeviceType to the arguments of the one above.
        /// </summary>
        Task UpdatePresenceStateAsync(WrappedPresenceStateType stateType, int availability, IWrappedPresenceActivity activity, 
            WrappedDeviceType deviceType);

        Task ResetUserStateAsync();
    }
}
