/*
 * A user's services session: device identity, push token and its change event, file transfer
 * access and creation time, plus logon and reactivation over a persistent connection and a check
 * on conversation membership.
 */
using System;
using System.Security.Claims;
using System.Threading.Tasks;
using CaldaVex.Core.FrontEnd.Session;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    public interface IUserServicesSession : ISession
    {
        event EventHandler<DevicePushTokenChangedEventArgs> DevicePushTokenChanged;

        string FileDownloadSessionId { get; }
        IFileTransferManager FileTransferManager { get; }

        IDeviceIdentifier DeviceIdentifier { get; }
        IDevicePushToken DevicePushToken { get; }
        DateTimeOffset CreatedAt { get; }

        /// <summary>
        /// Unlike Reactivate, takes the identity, initial presence and disableIm flag; both take
        /// the persistent connection and a synchronization id.
        /// </summary>
        void ActivateAndLogOn(IPersistentConnection persistentConnection, ClaimsIdentity claimsIdentity, PresenceState presenceState, bool disableIm, long synchronizationId);
        void Reactivate(IPersistentConnection persistentConnection, bool revertDelta, SubscriptionUpdate subscriptionUpdate, long synchronizationId);

        Task<bool> IsInConversationAsync(string conversationId);
    }
}
