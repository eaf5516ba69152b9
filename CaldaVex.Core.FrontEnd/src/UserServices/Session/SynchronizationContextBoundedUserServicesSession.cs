using System;
using System.Security.Claims;
using System.Threading.Tasks;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    /// <summary>
    ///     The <see cref="SynchronizationContextBoundedUserServicesSession"/> class provides encapsulation of a
    ///     <see cref="IUserServicesSession"/> instance to bound its execution to a specific synchronization context by
    ///     using the <see cref="ISynchronizationContextPerimeter.RunInbound{TState}(Action{TState},TState)"/> method.
    /// </summary>
    internal sealed class SynchronizationContextBoundedUserServicesSession : IUserServicesSession
    {
        /// <summary>
        ///     The synchronization context perimeter that bounds all invocations onto the wrapped session instance.
        /// </summary>
        private readonly ISynchronizationContextPerimeter perimeter;

        /// <summary>
        ///     The underlying wrapped user services session.
        /// </summary>
        private readonly IUserServicesSession session;

        /// <summary>
        ///     Initializes an instance of the <see cref="SynchronizationContextBoundedUserServicesSession"/> class.
        /// </summary>
        /// <param name="session">The underlying session to wrap with this bounding instance.</param>
        /// <param name="perimeter">The perimeter to use to bound access to the session.</param>
        public SynchronizationContextBoundedUserServicesSession(
            IUserServicesSession session,
            ISynchronizationContextPerimeter perimeter)
        {
            AssertionHelper.NotNull(session, "session");
            AssertionHelper.NotNull(perimeter, "perimeter");

            this.perimeter = perimeter;
            this.session = session;
            // The wrapper subscribes to the inner session's events here. Dispose must unsubscribe
            // both handlers, or the inner session keeps this wrapper alive and raises into it.
            this.session.Disconnected += OnSessionDisconnected;
            this.session.DevicePushTokenChanged += OnDevicePushTokenChanged;
        }

        /// <summary>
        ///     Occurs when the client device's push token has been changed. This event is only raised when the client
        ///     device has been confirmed to already exist on the pool infrastructure and the push token is unchanged.
        /// </summary>
        public event EventHandler<DevicePushTokenChangedEventArgs> DevicePushTokenChanged;

        /// <summary>
        ///     Occurs when the connection associated with this session has been disconnected by the client.
        /// </summary>
        public event EventHandler<EventArgs> Disconnected;

        /// <summary>
        ///     Gets the file transfer manager that provides access to manage file transfers initiated from this session.
        /// </summary>
        public IFileTransferManager FileTransferManager => session.FileTransferManager;

        /// <summary>
        ///     Gets the device identifier associated with this session, if one was specified by the client device.
        /// </summary>
        public IDeviceIdentifier DeviceIdentifier => session.DeviceIdentifier;

        /// <summary>
        ///     Gets the push token associated with the client device for this session.
        /// </summary>
        public IDevicePushToken DevicePushToken => session.DevicePushToken;

        /// <summary>
        ///     Gets the unique session identifier for this session.
        /// </summary>
        public string SessionId => session.SessionId;

        /// <summary>
        ///     Gets the file download session identifier for this session.
        /// </summary>
        public string FileDownloadSessionId => session.FileDownloadSessionId;

        /// <summary>
        ///     Gets a recorded timestamp when this session last had activity.
        /// </summary>
        public DateTimeOffset LastActivityTime => session.LastActivityTime;

        /// <summary>
        ///     Gets the Coordinated Universal Time (UTC) when this session was created.
        /// </summary>
        public DateTimeOffset CreatedAt => session.CreatedAt;

        /// <summary>
        ///     Disposes of this instance, logging off the associated user profile session and releasing any unmanaged
        ///     resources.
        /// </summary>
        public void Dispose()
        {
            // Handlers are detached before the inner Dispose, so events raised while disposing are
            // not forwarded.
            session.Disconnected -= OnSessionDisconnected;
            session.DevicePushTokenChanged -= OnDevicePushTokenChanged;

            // Disposal of the inner session runs inside the perimeter, like every other call into
            // it.
            perimeter.RunInbound<IUserServicesSession>(s => { s.Dispose(); }, session);
        }

        /// <summary>
        ///     Activates the session by associating the specified persistent connection with this session, ensuring the
        ///     client device is registered to the pool infrastructure and logging the associated user profile into
        ///     this proxy session.
        /// </summary>
        /// <param name="persistentConnection">
        ///     The persistent connection to associate with this session.
        /// </param>
        /// <param name="claimsIdentity">
        ///     The claims identity for the user profile to log onto this instance.
        /// </param>
        /// <param name="presenceState">
        ///     The presence state to use for governing the inter-dependent presence behavior of the logged-in profile.
        /// </param>
        /// <param name="disableIm">True to disable IM connection, otherwise false.</param>
        /// <param name="synchronizationId">The synchronization ID to use as the proxy's initial synchronization state.</param>
        /// <see cref="IUserServicesSessionManager.EstablishSessionAsync(string,PresenceState,long,bool)"/>
        /// <exception cref="InvalidOperationException">
        ///     If the client device fails to register to the pool infrastructure.
        /// </exception>
        /// <exception cref="LogonFailureException">
        ///     If the user profile identity associated with this session fails to log onto an associated pool.
        /// </exception>
        /// <exception cref="PersistentConnectionStateException">
        ///     If the specified persistent connection has already been used.
        /// </exception>
        /// <exception cref="PoolException">
        ///     If a pool related error occurs creating a user profile session within the pool infrastructure.
        /// </exception>
        public void ActivateAndLogOn(
            IPersistentConnection persistentConnection,
            ClaimsIdentity claimsIdentity,
            PresenceState presenceState,
            bool disableIm,
            long synchronizationId)
        {
            AssertionHelper.NotNull(persistentConnection, "persistentConnection");
            AssertionHelper.NotNull(claimsIdentity, "claimsIdentity");

            // The connection is wrapped in the same perimeter, so calls coming back from the
            // connection also run in the bound context.
            var synchronizedPersistentConnection
                = new SynchronizationContextBoundedPersistentConnection(persistentConnection, perimeter);

            // ActivateAndLogOn on the inner session runs only inside the perimeter, never on the
            // caller's thread.
            perimeter.RunInbound<IUserServicesSession>(
                s =>
                    s.ActivateAndLogOn(
                        synchronizedPersistentConnection,
                        claimsIdentity,
                        presenceState,
                        disableIm,
                        synchronizationId),
                session);
        }

        /// <summary>
        ///     Activates the session by associating the specified persistent connection with this session, ensuring the
        ///     client device is registered to the pool infrastructure and relogging the session back into the
        ///     associated the user profile session without disrupting the signed-on state.
        /// </summary>
        /// <param name="persistentConnection">
        ///     The transport to associate with this session.
        /// </param>
        /// <param name="revertDelta">
        ///     True to revert the delta state of all subscriptions before sending their state to the client, otherwise
        ///     false to unbind the delta state.
        /// </param>
        /// <param name="subscriptionUpdate">
        ///     If not null, this object holds updates to be applied to the subscriptions as part of the reactivation.
        /// </param>
        /// <param name="synchronizationId">The synchronization ID to use as the proxy's initial synchronization state.</param>
        /// <exception cref="PersistentConnectionStateException">
        ///     If the specified persistent connection has already been used.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        ///     If the client device fails to register to the pool infrastructure.
        /// </exception>
        /// <see cref="IUserServicesSessionManager.EstablishSessionAsync(string,PresenceState,long,bool)"/>
        public void Reactivate(
            IPersistentConnection persistentConnection,
            bool revertDelta,
            SubscriptionUpdate subscriptionUpdate,
            long synchronizationId)
        {
            AssertionHelper.NotNull(persistentConnection, "persistentConnection");

            var synchronizedPersistentConnection
                = new SynchronizationContextBoundedPersistentConnection(persistentConnection, perimeter);

            // Reactivate on the inner session runs inside the perimeter, the same as the initial
            // activation.
            perimeter.RunInbound<IUserServicesSession>(
                s => s.Reactivate(synchronizedPersistentConnection, revertDelta, 
                    subscriptionUpdate, synchronizationId),
                session);
        }

        /// <summary>
        ///     Determines whether this session is currently involved in a conversation with the specified conversation
        ///     identifier.
        /// </summary>
        /// <param name="conversationId">The conversation identifier to test membership for with this session.</param>
        /// <exception cref="ArgumentException">
        ///     If the supplied conversation identifier is invalid.
        /// </exception>
        /// <exception cref="SessionDisposedException">
        ///     If this instance of the <see cref="UserServicesProxySession"/> has been disposed of.
        /// </exception>
        public Task<bool> IsInConversationAsync(string conversationId)
        {
            // Properties above read the inner session directly without the perimeter. Only method
            // calls are routed through it.
            return perimeter.RunInboundAsync<IUserServicesSession, bool>(s => s.IsInConversationAsync(conversationId), session);
        }

        /// <summary>
        ///     Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        ///     A string that represents the current object.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override string ToString()
        {
            return string.Format(
                "[Synchronization Context Bounded User Services Sesssion: Session='{0}', "
                + "Synchronization Context Perimeter='{1}']",
                session,
                perimeter);
        }

        /// <summary>
        ///     Called when the underlying user services session has been disconnected.
        /// </summary>
        /// <param name="sender">The instance of the event publishing session. May be null.</param>
        /// <param name="eventArgs">Unused event args data.</param>
        private void OnSessionDisconnected(object sender, EventArgs eventArgs)
        {
            // Events are raised through RunOutbound with this wrapper as the sender, so
            // subscribers see the wrapper rather than the inner session.
            perimeter.RunOutbound(me => EventUtilities.SafeRaise(me, ref me.Disconnected, EventArgs.Empty), this);
        }

        /// <summary>
        ///     Called when the underlying session instance has had its device push token updated.
        /// </summary>
        /// <param name="sender">The instance of the event publishing session. May be null.</param>
        /// <param name="devicePushTokenChangedEventArgs">The event args containing the device push token change details.</param>
        private void OnDevicePushTokenChanged(object sender, DevicePushTokenChangedEventArgs devicePushTokenChangedEventArgs)
        {
            // The inner session's event args are forwarded unchanged. Only the sender and the
            // context differ.
            perimeter.RunOutbound(
                me => EventUtilities.SafeRaise(me, ref me.DevicePushTokenChanged, devicePushTokenChangedEventArgs),
                this);
        }
    }
}
