namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Security.Claims;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.Session;
    using CaldaVex.Core.FrontEnd.UserServices.Connection;
    using CaldaVex.Core.FrontEnd.UserServices.Model;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;

    /// <summary>
    /// Class that implements the <see cref="IUserServicesSessionsManager"/> interface.
    /// </summary>
    public sealed class UserServicesSessionsManager :
        AbstractSessionsManager<IUserServicesSession, IUserServicesSessionsCache>,
        IUserServicesSessionsManager
    {
        /// <summary>
        /// The session ID provider.
        /// </summary>
        private readonly IUniqueIdProvider sessionIdProvider;

        /// <summary>
        /// The file download session ID provider.
        /// </summary>
        private readonly IUniqueIdProvider fileDownloadSessionIdProvider;

        /// <summary>
        /// The session factory.
        /// </summary>
        private readonly IUserServicesSessionFactory sessionFactory;

        /// <summary>
        /// The pool manager.
        /// </summary>
        private readonly IPoolManager poolManager;

        /// <summary>
        /// The external URL clients should use to communicate with the file transfer server on this server.
        /// </summary>
        private readonly string fileTransferServerExternalUrl;

        /// <summary>
        /// The external URL clients should use to communicate with the file download server on this server.
        /// </summary>
        private readonly string fileDownloadServerExternalUrl;

        /// <summary>
        /// The push token update operation buffer.
        /// </summary>
        private readonly ISimpleAsyncOperationBuffer pushTokenUpdateOperationBuffer;

        /// <summary>
        /// The user services session license enforcement policy.
        /// </summary>
        private readonly IUserServicesSessionLicenseEnforcementPolicy userServicesSessionLicenseEnforcementPolicy;

        /// <summary>
        /// The user services session manager asynchronous operation factory.
        /// </summary>
        private readonly IUserServicesSessionsManagerAsyncOperationFactory userServicesSessionsManagerAsyncOperationFactory;

        /// <summary>
        /// The session cache.
        /// </summary>
        private readonly IUserServicesSessionsCache sessionsCache;

        /// <summary>
        /// <c>true</c> if audio is supported on sessions; <c>false</c>, otherwise.
        /// </summary>
        private readonly bool isAudioSupported;

        /// <summary>
        /// <c>true</c> if audio can be used for group chat sessions; <c>false</c>, otherwise.
        /// </summary>
        private readonly bool isMultipartyAudioSupported;

        /// <summary>
        /// <c>true</c> if private file transfer is supported on sessions; <c>false</c>, otherwise.
        /// </summary>
        private readonly bool isPrivateFileTransferSupported;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserServicesSessionsManager"/> class.
        /// </summary>
        /// <param name="sessionsCache">Object that manages the collection of sessions.</param>
        /// <param name="sessionFactory">Object used to create user services sessions.</param>
        /// <param name="poolManager">Object used to manage the local server in a pool of breeze servers.</param>
        /// <param name="sessionIdProvider">The provider of session IDs.</param>
        /// <param name="fileDownloadSessionIdProvider">The provider of file download session IDs.</param>
        /// <param name="pushTokenUpdateAsyncOperationBuffer">The buffer that asynchronous operations related to updating push tokens should be enqueued to.</param>
        /// <param name="sessionExpirationStrategy">The handler of session expiration.</param>
        /// <param name="userServicesSessionLicenseEnforcementPolicy">The policy used to validate license for a user services session.</param>
        /// <param name="userServicesSessionsManagerAsyncOperationFactory">The factory used to create asynchronous operations related to the user services sessions manager.</param>
        /// <param name="sessionDescription">The human readable description of the session.</param>
        /// <param name="fileTransferServerExternalUrl">The URL clients should use to communicate with the file transfer server.</param>
        /// <param name="fileDownloadServerExternalUrl">The URL clients should use to communicate with the file download server.</param>
        /// <param name="isAudioSupported"><c>true</c> if audio is supported; <c>false</c>, otherwise.</param>
        /// <param name="isMultipartyAudioSupported"><c>true</c> if multiparty audio is supported; <c>false</c>, otherwise.</param>
        /// <param name="isPrivateFileTransferSupported"><c>true</c> if file transfer is supported; <c>false</c>, otherwise.</param>
        public UserServicesSessionsManager(
            IUserServicesSessionsCache sessionsCache,
            IUserServicesSessionFactory sessionFactory,
            IPoolManager poolManager,
            IUniqueIdProvider sessionIdProvider,
            IUniqueIdProvider fileDownloadSessionIdProvider,
            ISimpleAsyncOperationBuffer pushTokenUpdateAsyncOperationBuffer,
            ISessionExpirationStrategy<IUserServicesSession> sessionExpirationStrategy,
            IUserServicesSessionLicenseEnforcementPolicy userServicesSessionLicenseEnforcementPolicy,
            IUserServicesSessionsManagerAsyncOperationFactory userServicesSessionsManagerAsyncOperationFactory,
            string sessionDescription,
            string fileTransferServerExternalUrl,
            string fileDownloadServerExternalUrl,
            bool isAudioSupported,
            bool isMultipartyAudioSupported,
            bool isPrivateFileTransferSupported)
            : base(sessionsCache, sessionExpirationStrategy, sessionDescription)
        {
            AssertionHelper.NotNull(sessionsCache, "sessionsCache");
            AssertionHelper.NotNull(sessionFactory, "sessionFactory");
            AssertionHelper.NotNull(poolManager, "poolManager");
            AssertionHelper.NotNull(sessionIdProvider, "sessionIdProvider");
            AssertionHelper.NotNull(fileDownloadSessionIdProvider, "fileDownloadSessionIdProvider");
            AssertionHelper.NotNull(pushTokenUpdateAsyncOperationBuffer, "pushTokenUpdateAsyncOperationBuffer");
            AssertionHelper.NotNull(userServicesSessionLicenseEnforcementPolicy, "userServicesSessionLicenseEnforcementPolicy");
            AssertionHelper.NotNull(userServicesSessionsManagerAsyncOperationFactory, "userServicesSessionsManagerAsyncOperationFactory");

            this.sessionsCache = sessionsCache;

            this.sessionFactory = sessionFactory;
            this.poolManager = poolManager;
            this.sessionsCache = sessionsCache;
            this.sessionIdProvider = sessionIdProvider;
            this.fileDownloadSessionIdProvider = fileDownloadSessionIdProvider;
            this.pushTokenUpdateOperationBuffer = pushTokenUpdateAsyncOperationBuffer;
            this.userServicesSessionLicenseEnforcementPolicy = userServicesSessionLicenseEnforcementPolicy;
            this.userServicesSessionsManagerAsyncOperationFactory = userServicesSessionsManagerAsyncOperationFactory;
            this.fileTransferServerExternalUrl = fileTransferServerExternalUrl;
            this.fileDownloadServerExternalUrl = fileDownloadServerExternalUrl;

            this.poolManager.LocalDuplicateSessionDetected += this.OnLocalDuplicateSessionDetected;
            this.poolManager.ActiveStateChanged += this.OnPoolManagerActiveStateChanged;

            this.isAudioSupported = isAudioSupported;
            this.isMultipartyAudioSupported = isMultipartyAudioSupported;
            this.isPrivateFileTransferSupported = isPrivateFileTransferSupported;
        }

        /// <summary>
        /// Asynchronously creates a new session with the specified details.
        /// </summary>
        /// <param name="claimsIdentity">The claims identity to create the session for.</param>
        /// <param name="logOnRequestData">The log on request data.</param>
        /// <param name="deviceIdentifier">An object that uniquely identifies the device the session is targeted at.</param>
        /// <param name="pushTokenPolicy">An object that describes the device push token policy associated with the new session.</param>
        /// <param name="devicePushToken">The device push token associated with the session.</param>
        /// <param name="persistentConnection">The persistent connection associated with the new session.</param>
        /// <param name="pushConnectionFactory">The (optional) object that is used to create push connections.</param>
        /// <returns>
        /// The unique ID of the created session.
        /// </returns>
        /// <exception cref="SessionInitializationException">If unable to initialize the new session.</exception>
        /// <exception cref="LicenseComplianceException">If the session does not comply with licenses.</exception>
        [SuppressMessage("Microsoft.Design", "CA1062: Validate arguments of public methods", Justification = "Validated via assertion")]
        public async Task<string> CreateSessionAsync(ClaimsIdentity claimsIdentity, LogOnRequestData logOnRequestData, IDeviceIdentifier deviceIdentifier, IPushTokenPolicy pushTokenPolicy, IDevicePushToken devicePushToken, IPersistentConnection persistentConnection, IPushConnectionFactory pushConnectionFactory)
        {
            AssertionHelper.NotNull(claimsIdentity, "claimsIdentity");
            AssertionHelper.NotNull(logOnRequestData, "logOnRequestData");
            AssertionHelper.NotNull(deviceIdentifier, "deviceIdentifier");
            AssertionHelper.NotNull(persistentConnection, "persistentConnection");

            // The push token policy is only required when a push connection factory is supplied.
            // Without a factory, a null policy is passed through to the session factory unchanged.
            if (pushConnectionFactory != null)
            {
                // we only require the push token policy if the push connection factory is specified
                AssertionHelper.NotNull(pushTokenPolicy, "pushTokenPolicy");
            }

            this.AssertNotDisposed("create session");

            // A session is refused up front when this server is not active in the pool, because it
            // could not be registered there. The pool state is checked again at the end, since it
            // can change during the awaits below.
            if (!this.poolManager.IsActive)
            {
                throw new SessionInitializationException("Cannot create a new session as the local server is not active in the pool.", null, SessionInitializationFailureReason.DisconnectedFromPool);
            }

            // Two independent IDs are drawn from separate providers. The second becomes the file
            // download session ID that GetSessionByFileDownloadSessionId later looks up.
            string sessionId = this.sessionIdProvider.GetNewUniqueId();
            string fileTransferId = this.fileDownloadSessionIdProvider.GetNewUniqueId();
            Logger.Verbose("Creating new session for device '{0}', push token '{1}', credentials '{2}' and connection '{3}' with generated session ID '{4}' and file download session ID '{5}'.", deviceIdentifier, (devicePushToken == null) ? "<none>" : devicePushToken.ToString(), claimsIdentity, persistentConnection, sessionId, fileTransferId);
            // The session returned here is already subscribed to Disconnected and
            // DevicePushTokenChanged. Every failure path below must therefore dispose it through
            // DisposeSession or CleanUpSession so those subscriptions are detached.
            IUserServicesSession newSession = this.CreateNewSession(sessionId, fileTransferId, persistentConnection.CreatedAt, deviceIdentifier, devicePushToken, logOnRequestData, pushTokenPolicy, pushConnectionFactory);

            // The cache refuses the add when a newer session already exists for the same device.
            // In that case the new session never entered the cache or the pool.
            if (!this.TryAddOrUpdateSession(newSession))
            {
                // Only DisposeSession is used because the session was never added to the cache, so
                // there is nothing to remove and nothing to mark as terminated on the pool.
                this.DisposeSession(newSession);
                throw new SessionInitializationException(
                    string.Format("Could not create new session as a newer existing session already exists for the device '{0}'.", deviceIdentifier),
                    null,
                    SessionInitializationFailureReason.DuplicateSession);
            }

            Logger.Verbose("Handling successful addition of new session '{0}' to local collections by registering with pool manager '{1}'.", newSession, this.poolManager);
            // From here on the session is in the local cache. Each failure path must call
            // CleanUpSession so it is both removed from the cache and disposed.
            try
            {
                // Registration uses the connection's creation time as the session creation time.
                // That time is the one stored on the session by CreateNewSession.
                await this.poolManager.RegisterSessionAsync(newSession.SessionId, deviceIdentifier, devicePushToken, newSession.CreatedAt);
            }
            catch (SessionRegistrationException e)
            {
                // Registration failed, so the pool holds nothing for this session and no terminate
                // marking is attempted. Only local cleanup is done.
                this.CleanUpSession(newSession);
                // Only a registration failure of DuplicateSession keeps that meaning. Every other
                // registration failure reason is reported to the caller as DisconnectedFromPool.
                SessionInitializationFailureReason failureReason = (e.FailureReason == SessionRegistrationFailureReason.DuplicateSession) ?
                    SessionInitializationFailureReason.DuplicateSession :
                    SessionInitializationFailureReason.DisconnectedFromPool;
                throw new SessionInitializationException("Could not create new session as the operation to register the session with the pool failed. See the inner exception for details.", e, failureReason);
            }
            catch (InvalidOperationException e)
            {
                // An InvalidOperationException from the pool manager is treated as the server
                // having left the pool, in every catch block of this class.
                this.CleanUpSession(newSession);
                throw new SessionInitializationException(
                    "Could not create new session as the server became disconnected from the pool before the session could be registered. See the inner exception for details.",
                    e,
                    SessionInitializationFailureReason.DisconnectedFromPool);
            }

            Logger.Verbose("Handling successful registration of new session '{0}' with pool manager '{1}' by marking non-preferred sessions as duplicate for device ID '{2}' and push token '{3}'.", newSession, this.poolManager, deviceIdentifier, (devicePushToken == null) ? "<none>" : devicePushToken.ToString());
            try
            {
                // This runs only after the new session is registered, so the pool can choose
                // between it and older sessions of the same device or push token. Sessions on this
                // server that lose out arrive later through OnLocalDuplicateSessionDetected.
                await this.poolManager.MarkNonPreferredSessionsAsDuplicateAsync(deviceIdentifier, devicePushToken);
            }
            catch (SessionRegistrationException sessionRegistrationException)
            {
                Logger.Verbose("Handling failure to mark non-preferred sessions as duplicate on the pool infrastructure by clearing up new session '{0}' from local sessions and pool infrastructure via pool manager '{1}'.", newSession, this.poolManager);
                // The session is already registered on the pool at this point. Besides local
                // cleanup, a best-effort terminate marking is made so the pool does not keep a
                // session that no longer exists here.
                this.CleanUpSession(newSession);
                await this.TryMarkSessionAsTerminatedAfterInitializationFailure(newSession.SessionId, "Failure to mark non-preferred sessions as duplicate on the pool infrastructure");
                throw new SessionInitializationException(
                    "Could not create new session as the operation to mark non-preferred sessions as the duplicate on the pool infrastructure failed. See the inner exception for details.",
                    sessionRegistrationException,
                    SessionInitializationFailureReason.DisconnectedFromPool);
            }
            catch (InvalidOperationException e)
            {
                // No terminate marking is attempted here because the pool is treated as
                // unreachable after an InvalidOperationException.
                this.CleanUpSession(newSession);
                throw new SessionInitializationException(
                    "Could not create new session as the server became disconnected from the pool before non-preferred sessions could be marked as duplicate. See the inner exception for details.",
                    e,
                    SessionInitializationFailureReason.DisconnectedFromPool);
            }

            Logger.Verbose("Handling successful update of pool infrastructure to create new session '{0}' via pool manager '{1}' by determining the licensed status according to enforcement policy '{2}.", newSession, this.poolManager, this.userServicesSessionLicenseEnforcementPolicy);
            // The licence is checked only after the session has been added locally and registered
            // in the pool. The new session is therefore included in whatever count the policy uses
            // when it decides.
            SessionLicenseStatus sessionLicenseStatus = await this.userServicesSessionLicenseEnforcementPolicy.GetSessionLicenseStatusAsync();
            if (!sessionLicenseStatus.ActiveSessionsAreLicensed)
            {
                Logger.Verbose("Handling retrieval of unlicensed session status '{0}' from license enforcement policy '{1}' by clearing up new session '{2}' from local sessions and pool infrastructure via pool manager '{3}'.", sessionLicenseStatus, this.userServicesSessionLicenseEnforcementPolicy, newSession, this.poolManager);
                // An unlicensed session is removed locally and, best effort, marked terminated on
                // the pool before the exception is thrown. A LicenseComplianceException, not a
                // SessionInitializationException, reaches the caller.
                this.CleanUpSession(newSession);
                await this.TryMarkSessionAsTerminatedAfterInitializationFailure(newSession.SessionId, string.Format("Violation of session license validation policy '{0}' with result '{1}'", this.userServicesSessionLicenseEnforcementPolicy, sessionLicenseStatus));
                throw new LicenseComplianceException("Could not create new session as creation of session was determined to be unlicensed with reason '" + sessionLicenseStatus.Reason + "'.");
            }

            Logger.Info("Created new session '{0}' for credentials '{1}'. The license status was determined to be '{2}'. The log on and activation process will now be initiated.", newSession, claimsIdentity, sessionLicenseStatus);
            try
            {
                // The fourth argument is true exactly when the client did not advertise
                // InstantMessaging in its supported modalities.
                newSession.ActivateAndLogOn(persistentConnection, claimsIdentity, logOnRequestData.PresenceState, !logOnRequestData.SupportedModalities.HasFlag(Protocol.Model.Modality.SupportedModalities.InstantMessaging), logOnRequestData.SynchronizationId);
            }
            catch (ObjectDisposedException e)
            {
                this.CleanUpSession(newSession);
                throw new SessionInitializationException(
                    "Could not activate and log on new session as the session has already been removed.",
                    e,
                    SessionInitializationFailureReason.SessionAlreadyRemoved);
            }

            // The pool may have become inactive during the awaits. OnPoolManagerActiveStateChanged
            // then clears the cache, and this check stops a session from being returned while the
            // server is out of the pool.
            if (!this.poolManager.IsActive)
            {
                // No terminate marking is attempted because the pool is no longer accessible.
                this.CleanUpSession(newSession);
                throw new SessionInitializationException(
                    "Could not create new session as server became disconnected from the pool before the operation could be completed.",
                    null,
                    SessionInitializationFailureReason.DisconnectedFromPool);
            }

            return newSession.SessionId;
        }

        /// <summary>
        /// Re-activates a session with the specified date.
        /// </summary>
        /// <param name="sessionId">The session ID of the session to re-activate.</param>
        /// <param name="revertDelta"><c>true</c> if the delta of the session should be reverted; <c>false</c> if the delta should be retained.</param>
        /// <param name="subscriptionUpdate">The subscription update to process.</param>
        /// <param name="synchronizationId">The synchronization ID to respond to should perceived workflow state need to be synchronized to the remote endpoint.</param>
        /// <param name="persistentConnection">The persistent connection associated with the session upon re-activation.</param>
        /// <returns>
        /// <c>true</c> if the session was re-activated; <c>false</c> if the session was not found.
        /// </returns>
        public bool ReactivateSession(string sessionId, bool revertDelta, SubscriptionUpdate subscriptionUpdate, long synchronizationId, IPersistentConnection persistentConnection)
        {
            // The session ID must not be null; the persistent connection is also required.
            AssertionHelper.NotNull(sessionId, "sessionId");
            AssertionHelper.NotNull(persistentConnection, "persistentConnection");

            this.AssertNotDisposed("reactivate session");

            // A missing session is not an error here. False is returned so the caller can respond
            // without an exception.
            IUserServicesSession session = this.GetSession(sessionId);
            if (session != null)
            {
                Logger.Verbose("Reactivating session '{0}' and {1} delta for connection '{2}'.", session, revertDelta ? "reverting" : "not reverting", persistentConnection);
                // The session is reactivated with the new connection. Whether its delta is kept or
                // reverted is decided by revertDelta.
                session.Reactivate(persistentConnection, revertDelta, subscriptionUpdate, synchronizationId);
                return true;
            }

            Logger.Verbose("Ignoring request to reactivate session with ID '{0}' as no such session exists.", sessionId);
            return false;
        }

        /// <summary>
        /// Gets the session with the specified ID.
        /// </summary>
        /// <param name="sessionId">The session ID of the session to get.</param>
        /// <returns>
        /// The session with the specified session ID; <c>null</c> if no session with the specified ID is present.
        /// </returns>
        public IUserServicesSession GetSession(string sessionId)
        {
            AssertionHelper.NotNull(sessionId, "sessionId");

            this.AssertNotDisposed("get session");

            return this.sessionsCache.GetSession(sessionId);
        }

        /// <summary>
        /// Gets the session with the specified file download session ID.
        /// </summary>
        /// <param name="fileDownloadSessionId">The file download session ID.</param>
        /// <returns>The session; <c>null</c> if no session with the specified file download session ID could be found.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062: Validate arguments of public methods", Justification = "Validated via assertion")]
        public IUserServicesSession GetSessionByFileDownloadSessionId(string fileDownloadSessionId)
        {
            // Unlike the session ID lookups, which only reject null, an empty file download
            // session ID is also rejected.
            AssertionHelper.NotNullOrEmpty(fileDownloadSessionId, "fileDownloadSessionId");

            this.AssertNotDisposed("get session");

            return this.sessionsCache.GetSessionByFileDownloadSessionId(fileDownloadSessionId);
        }

        /// <summary>
        /// Gets a value indicating whether a session with the specified session ID exists.
        /// </summary>
        /// <param name="sessionId">The session ID.</param>
        /// <returns>
        /// <c>true</c> if a session with the specified session ID exists; <c>false</c>, otherwise.
        /// </returns>
        public bool HasSession(string sessionId)
        {
            AssertionHelper.NotNull(sessionId, "sessionId");
            this.AssertNotDisposed("determine session availability");

            return this.sessionsCache.HasSession(sessionId);
        }

        /// <summary>
        /// Gets a value indicating whether a session with the specified device ID exists.
        /// </summary>
        /// <param name="deviceIdentifier">An object that uniquely identifies the device the session is targeted at.</param>
        /// <returns>
        /// <c>true</c> if a session with the specified device exists; <c>false</c>, otherwise.
        /// </returns>
        public bool HasSession(IDeviceIdentifier deviceIdentifier)
        {
            AssertionHelper.NotNull(deviceIdentifier, "deviceIdentifier");
            this.AssertNotDisposed("determine session availability");

            return this.sessionsCache.HasSession(deviceIdentifier);
        }

        /// <summary>
        /// Gets a value indicating whether a session with the specified device push token exists.
        /// </summary>
        /// <param name="devicePushToken">The device push token.</param>
        /// <returns>
        /// <c>true</c> if a session with the specified device token exists; <c>false</c>, otherwise.
        /// </returns>
        public bool HasSession(IDevicePushToken devicePushToken)
        {
            AssertionHelper.NotNull(devicePushToken, "devicePushToken");
            this.AssertNotDisposed("determine session availability");

            return this.sessionsCache.HasSession(devicePushToken);
        }

        /// <summary>
        /// Does the disposal of the session manager to ensure that subscriptions to objects outside this object are terminated.
        /// </summary>
        /// <param name="disposing">Indicates if disposing is happening or not.</param>
        protected override void DoDispose(bool disposing)
        {
            // The base class disposal runs first, before this class detaches from the pool manager
            // and tears down its sessions.
            base.DoDispose(disposing);

            // When not disposing, only the base disposal runs. The event handlers and the cache,
            // which are managed objects, are left alone.
            if (!disposing)
            {
                // if we are not tear down, then exit this method as everything below here is to support tear down
                return;
            }

            // Detaching from the pool manager comes first. After this, a duplicate detection or an
            // active state change can no longer reach this manager while its sessions are being
            // disposed.
            this.poolManager.LocalDuplicateSessionDetected -= this.OnLocalDuplicateSessionDetected;
            this.poolManager.ActiveStateChanged -= this.OnPoolManagerActiveStateChanged;

            // All sessions are disposed before the cache that held them is disposed.
            this.RemoveAndDisposeAllSessions();
            this.sessionsCache.Dispose();
        }

        /// <summary>
        /// Cleans up the specified session.
        /// </summary>
        /// <param name="session">The session to clean-up.</param>
        /// <remarks>
        /// This method <i>does not</i> mark the session as terminated on the pool infrastructure.
        /// </remarks>
        protected override void CleanUpSession(IUserServicesSession session)
        {
            // The session must not be null. A session that is no longer in the cache is tolerated
            // and still disposed.
            AssertionHelper.NotNull(session, "session");

            // Removal comes before disposal, so no lookup through the cache returns a session that
            // is being disposed.
            this.RemoveSession(session);
            this.DisposeSession(session);
        }

        /// <summary>
        /// Gets the supported preferences for the specified supported modalities.
        /// </summary>
        /// <param name="supportedModalities">The supported modalities.</param>
        /// <returns>The supported preferences based on which are specified in the supported modalities.</returns>
        private static SupportedPreferences GetSupportedPreferences(Protocol.Model.Modality.SupportedModalities supportedModalities)
        {
            // The result starts from no flags and adds one preference per matching modality. For
            // example, InstantMessaging | GroupChat gives InstantMessaging | GroupChat, and a
            // value with neither flag gives zero.
            SupportedPreferences supportedOptions = (SupportedPreferences)0;
            if (supportedModalities.HasFlag(Protocol.Model.Modality.SupportedModalities.InstantMessaging))
            {
                supportedOptions |= SupportedPreferences.Contacts;
            }

            if (supportedModalities.HasFlag(Protocol.Model.Modality.SupportedModalities.GroupChat))
            {
                supportedOptions |= SupportedPreferences.Groups;
            }

            return supportedOptions;
        }

        /// <summary>
        /// Gets the supported modalities for the specified values.
        /// </summary>
        /// <param name="supportedModalities">The supported modalities.</param>
        /// <param name="includePrivateAudio">A value indicating whether private audio should be included in the returned value.</param>
        /// <param name="includePrivateFileTransfers">A value indicating whether private file transfers should be included in the returned value.</param>
        /// <param name="includeMultipartyAudio">A value indicating whether multiparty audio should be included in the returned value.</param>
        /// <returns>The supported modalities based on which are specified in the supported modalities.</returns>
        private static SupportedModalities GetSupportedModalities(Protocol.Model.Modality.SupportedModalities supportedModalities, bool includePrivateAudio, bool includePrivateFileTransfers, bool includeMultipartyAudio)
        {
            // Audio and file transfer are granted only when InstantMessaging is present, and
            // multiparty audio only when private audio was granted. For example, a client offering
            // InstantMessaging | PrivateAudio | MultipartyAudio, with audio enabled and multiparty
            // disabled, gets InstantMessaging | Multiparty | PrivateAudio, plus
            // PrivateFileTransfer if file transfer is enabled.
            SupportedModalities supportedModality = (SupportedModalities)0;
            if (supportedModalities.HasFlag(Protocol.Model.Modality.SupportedModalities.InstantMessaging))
            {
                supportedModality |= SupportedModalities.InstantMessaging;
                supportedModality |= SupportedModalities.Multiparty;
                if (includePrivateAudio && supportedModalities.HasFlag(Protocol.Model.Modality.SupportedModalities.PrivateAudio))
                {
                    supportedModality |= SupportedModalities.PrivateAudio;
                    if (includeMultipartyAudio && supportedModalities.HasFlag(Protocol.Model.Modality.SupportedModalities.MultipartyAudio))
                    {
                        supportedModality |= SupportedModalities.MultipartyAudio;
                    }
                }

                // Private file transfer depends only on the server setting and InstantMessaging.
                // The client does not advertise it separately.
                if (includePrivateFileTransfers)
                {
                    supportedModality |= SupportedModalities.PrivateFileTransfer;
                }
            }

            // Group chat is independent of InstantMessaging and of the server feature flags.
            if (supportedModalities.HasFlag(Protocol.Model.Modality.SupportedModalities.GroupChat))
            {
                supportedModality |= SupportedModalities.GroupChat;
            }

            return supportedModality;
        }

        /// <summary>
        /// Removes the specified session.
        /// </summary>
        /// <param name="session">The session to remove.</param>
        private void RemoveSession(IUserServicesSession session)
        {
            AssertionHelper.NotNull(session, "session");

            // Removing a session that is not in the cache is tolerated and only logged. Cleanup
            // can therefore run more than once for the same session, for example after both a
            // disconnection and a duplicate detection.
            if (!this.sessionsCache.RemoveSession(session))
            {
                Logger.Verbose("Ignoring request to remove session '{0}' as the session is not registered with the session manager.", session);
            }
        }

        /// <summary>
        /// Disposes the specified session after removing subscriptions to events.
        /// </summary>
        /// <param name="session">The session to dispose.</param>
        private void DisposeSession(IUserServicesSession session)
        {
            AssertionHelper.NotNull(session, "session");

            // The handlers are detached before Dispose, so events raised while the session is
            // being disposed do not come back into this manager.
            session.Disconnected -= this.OnSessionDisconnected;
            session.DevicePushTokenChanged -= this.OnSessionDevicePushTokenChanged;
            session.Dispose();
        }

        /// <summary>
        /// Handles the <see cref="IUserServicesSession.Disconnected"/> event.
        /// </summary>
        /// <param name="sender">The object proving the event (expected to be a <see cref="IUserServicesSession"/>.</param>
        /// <param name="eventArgs">The arguments for processing the event.</param>
        [SuppressMessage("Microsoft.Performance", "CA1812: AvoidUninstantiatedInternalClasses", Justification = "Method is registered as a delegate")]
        [SuppressMessage("Microsoft.Usage", "CA2208: Handling warnings differently for instance methods", Justification = "Different warnings here same for very different instances")]
        [SuppressMessage("Microsoft.Design", "CA1062: Validate arguments of public methods", Justification = "Validated via assertion")]
        private async void OnSessionDisconnected(object sender, EventArgs eventArgs)
        {
            // The sender is cast without a check, so this handler must only be attached to
            // IUserServicesSession instances, as CreateNewSession does.
            IUserServicesSession session = (IUserServicesSession)sender;
            Logger.Verbose("Handling disconnection of session '{0}' by removing and disposing the session.", session);
            // Local cleanup happens first and regardless of the pool state, so the session is gone
            // from this server even if the pool update below fails.
            this.CleanUpSession(session);

            // if the pool has become deactivated, don't try to process mark the session as terminated since the pool is no longer accessible
            if (!this.poolManager.IsActive)
            {
                Logger.Info("Removed session '{0}' as the session disconnected. The session has not been marked as terminated on the pool infrastructure as server is not connected to the pool.", session);
                return;
            }

            Logger.Verbose("Marking disconnected session '{0}' as terminated on the pool infrastructure via manager '{1}'.", session, this.poolManager);
            // This is an async void handler. Only the two pool exceptions are caught and logged;
            // anything else escapes to the caller's context rather than to the session.
            try
            {
                await this.poolManager.MarkSessionAsTerminatedAsync(session.SessionId);
                Logger.Info("Cleaned up local session '{0}' and marked it as terminated on the pool infrastructure as the session disconnected.", session);
            }
            catch (SessionRegistrationException e)
            {
                Logger.Error("Failed to mark session '{0}' as terminated on the pool infrastructure as part of handling session disconnection. See the exception for details.", e, session);
            }
            catch (InvalidOperationException e)
            {
                Logger.Error("Failed to mark session '{0}' as terminated on the pool infrastructure as part of handling session disconnection as server became disconnected from the pool. See the exception for details.", e, session);
            }
        }

        /// <summary>
        /// Tries to mark the session with the specified session ID as terminating after a session initialization failure.
        /// </summary>
        /// <param name="sessionId">The session ID for the session to mark as terminated.</param>
        /// <param name="reason">The reasons the session is being marked as terminated.</param>
        /// <returns>
        /// A task that represents the asynchronous operation
        /// </returns>
        private async Task TryMarkSessionAsTerminatedAfterInitializationFailure(string sessionId, string reason)
        {
            AssertionHelper.NotNull(sessionId, "sessionId");
            AssertionHelper.NotNull(reason, "reason");

            // best effort attempt to mark the session as terminated at this point
            try
            {
                // This is best effort. A failure is logged and swallowed so that the original
                // initialization failure is the one reported to the caller.
                await this.poolManager.MarkSessionAsTerminatedAsync(sessionId);
            }
            catch (SessionRegistrationException e)
            {
                Logger.Error("Failed to mark session with ID '{0}' as terminated on the pool infrastructure as part of best-effort recovery from {1}. See the exception for details.", e, sessionId, reason);
            }
            catch (InvalidOperationException e)
            {
                Logger.Error("Failed to mark session with ID '{0}' as terminated on the pool infrastructure as part of best-effort recovery from {1} as the server became disconnected from the pool. See the exception for details.", e, sessionId, reason);
            }
        }

        /// <summary>
        /// Handles the <see cref="IUserServicesSession.DevicePushTokenChanged"/> event.
        /// </summary>
        /// <param name="sender">The object proving the event.</param>
        /// <param name="devicePushTokenChangedEventArgs">Event arguments describing the new push token.</param>
        [SuppressMessage("Microsoft.Performance", "CA1812: AvoidUninstantiatedInternalClasses", Justification = "Method is registered as a delegate")]
        [SuppressMessage("Microsoft.Usage", "CA2208: Handling warnings differently for instance methods", Justification = "Different warnings here same for very different instances")]
        [SuppressMessage("Microsoft.Design", "CA1062: Validate arguments of public methods", Justification = "Validated via assertion")]
        private async void OnSessionDevicePushTokenChanged(object sender, DevicePushTokenChangedEventArgs devicePushTokenChangedEventArgs)
        {
            IUserServicesSession session = (IUserServicesSession)sender;
            IDevicePushToken oldPushToken = devicePushTokenChangedEventArgs.OldPushToken;
            IDevicePushToken newPushToken = devicePushTokenChangedEventArgs.NewPushToken;
            Logger.Verbose("Handling device push token changed on session '{0}' from '{1}' to '{2}' by updating the session to push token mapping.", session, (oldPushToken == null) ? "<none>" : oldPushToken.ToString(), (newPushToken == null) ? "<none>" : newPushToken.ToString());

            // update the session push token on this server
            this.UpdateSessionsByPushToken(session, newPushToken, oldPushToken);

            // don't try to update on the pool infrastructure if it has become deactivated
            if (!this.poolManager.IsActive)
            {
                Logger.Info("Updated push token on session '{0}' from '{1}' to '{2}' as the session reported a new push token.", session, (oldPushToken == null) ? "<none>" : oldPushToken.ToString(), (newPushToken == null) ? "<none>" : newPushToken.ToString());
                return;
            }

            try
            {
                // The operation is created for the session and the pool manager rather than for
                // the token values in the event arguments.
                IAsyncOperation<IDevicePushToken> updateSessionPushTokenAsyncOperation = this.userServicesSessionsManagerAsyncOperationFactory.CreateUpdateSessionPushTokenAsyncOperation(session, this.poolManager);
                Logger.Verbose("Continuing handling device push token changed on session '{0}' from '{1}' to '{2}' by queueing asynchronous operation '{3}' to update token on the pool infrastructure.", session, (oldPushToken == null) ? "<none>" : oldPushToken.ToString(), (newPushToken == null) ? "<none>" : newPushToken.ToString(), updateSessionPushTokenAsyncOperation);

                // The awaited result is the token the pool infrastructure ended up with, which is
                // what gets logged. It is not necessarily newPushToken from the event.
                IDevicePushToken newPushTokenOnPoolInfrastructure = await this.pushTokenUpdateOperationBuffer.EnqueueAsync<IDevicePushToken>(updateSessionPushTokenAsyncOperation);
                Logger.Info("Updated push token in the pool for session '{0}' from '{1}' to '{2}'.", session, (oldPushToken == null) ? "<none>" : oldPushToken.ToString(), (newPushTokenOnPoolInfrastructure == null) ? "<none>" : newPushTokenOnPoolInfrastructure.ToString());
            }
            catch (SessionRegistrationException e)
            {
                Logger.Error("Failed to update push token on session '{0}' from '{1}' to '{2}' on the pool infrastructure. See the exception for details.", e, session, (oldPushToken == null) ? "<none>" : oldPushToken.ToString(), (newPushToken == null) ? "<none>" : newPushToken.ToString());
            }
            catch (InvalidOperationException e)
            {
                Logger.Error("Failed to update push token on session '{0}' from '{1}' to '{2}' as the server became disconnected from the pool. See the exception for details.", e, session, (oldPushToken == null) ? "<none>" : oldPushToken.ToString(), (newPushToken == null) ? "<none>" : newPushToken.ToString());
            }
            catch (OperationCanceledException e)
            {
                Logger.Error("Failed to update push token on session '{0}' from '{1}' to '{2}' as the operation was canceled.", e, session.SessionId, (oldPushToken == null) ? "<none>" : oldPushToken.ToString(), (newPushToken == null) ? "<none>" : newPushToken.ToString());
            }
        }

        /// <summary>
        /// Method invoked in response to the <see cref="IPoolManager.LocalDuplicateSessionDetected"/> event.
        /// </summary>
        /// <param name="sender">The object raising the event.</param>
        /// <param name="localDuplicateSessionEventArgs">The event data.</param>
        [SuppressMessage("Microsoft.Performance", "CA1812: AvoidUninstantiatedInternalClasses", Justification = "Instantiated via event subscription")]
        [SuppressMessage("Microsoft.Design", "CA1062: Validate arguments of public methods", Justification = "Validated via assertion")]
        private void OnLocalDuplicateSessionDetected(object sender, LocalDuplicateSessionDetectedEventArgs localDuplicateSessionEventArgs)
        {
            string sessionId = localDuplicateSessionEventArgs.SessionId;

            Logger.Verbose("Handling the detection of a duplicate session with ID '{0}' in the pool by attempting to clean up the local session.", sessionId);
            // The reported ID may not belong to a session on this server, or the session may
            // already have been removed, so a missing session is ignored.
            IUserServicesSession duplicateSession = this.GetSession(sessionId);
            if (duplicateSession == null)
            {
                Logger.Verbose("Abandoning cleaning up local duplicate session with ID '{0}' as the session does not exist.", sessionId);
                return;
            }

            // Only local cleanup is done here. The pool is not asked to mark the session as
            // terminated.
            this.CleanUpSession(duplicateSession);

            Logger.Info("Session '{0}' has been removed as it was declared a duplicate session. The last activity time was '{1}'.", duplicateSession, duplicateSession.LastActivityTime);
        }

        /// <summary>
        /// Called when the pool manager active state changes.
        /// </summary>
        /// <param name="sender">The object raising the event.</param>
        /// <param name="activeStateChangedEventArgs">The event data indicating the change in active state.</param>
        [SuppressMessage("Microsoft.Performance", "CA1812: AvoidUninstantiatedInternalClasses", Justification = "Instantiated via event subscription")]
        [SuppressMessage("Microsoft.Design", "CA1062: Validate arguments of public methods", Justification = "Validated via assertion")]
        private void OnPoolManagerActiveStateChanged(object sender, ActiveStateChangedEventArgs activeStateChangedEventArgs)
        {
            // Becoming active again restores nothing, because the sessions dropped on deactivation
            // were already disposed.
            if (activeStateChangedEventArgs.IsActive)
            {
                Logger.Verbose("Handling pool manager active state changed to 'active' by taking no action.");
                return;
            }

            Logger.Verbose("Handling pool manager active state changed to 'inactive' by removing and disposing all local sessions.");
            // Losing the pool drops every local session without marking any of them terminated,
            // because the pool is not reachable.
            this.RemoveAndDisposeAllSessions();
            Logger.Info("Removed and disposed all local sessions as the server has become disconnected from the pool.");
        }

        /// <summary>
        /// Removed and disposes all sessions currently managed by this object.
        /// </summary>
        private void RemoveAndDisposeAllSessions()
        {
            // Clear empties the cache and returns the sessions it held. They are then disposed
            // with their handlers detached, and on an empty cache nothing happens.
            foreach (IUserServicesSession session in this.sessionsCache.Clear())
            {
                this.DisposeSession(session);
            }
        }

        /// <summary>
        /// Creates a new session instance with the specified data.
        /// </summary>
        /// <param name="sessionId">The session ID of the session.</param>
        /// <param name="fileTransferId">The file download session ID to be used by the newly created session.</param>
        /// <param name="createdTime">The time that the connection was created.</param>
        /// <param name="deviceIdentifier">An object that uniquely identifies the device the session is targeted at.</param>
        /// <param name="devicePushToken">The device push token used by the new session.</param>
        /// <param name="logOnRequestData">The log on request data.</param>
        /// <param name="pushTokenPolicy">An object that describes the device push token policy associated with the new session.</param>
        /// <param name="pushConnectionFactory">The object that is used to create push connections.</param>
        /// <returns>The newly created session.</returns>
        private IUserServicesSession CreateNewSession(string sessionId, string fileTransferId, DateTimeOffset createdTime, IDeviceIdentifier deviceIdentifier, IDevicePushToken devicePushToken, LogOnRequestData logOnRequestData, IPushTokenPolicy pushTokenPolicy, IPushConnectionFactory pushConnectionFactory)
        {
            Protocol.Model.Modality.SupportedModalities supportedModalities = logOnRequestData.SupportedModalities;
            SupportedPreferences supportedpreference = GetSupportedPreferences(supportedModalities);
            // The server flags are passed in the order audio, file transfer, multiparty, matching
            // the parameters includePrivateAudio, includePrivateFileTransfers and
            // includeMultipartyAudio.
            SupportedModalities supportedModality = GetSupportedModalities(supportedModalities, this.isAudioSupported, this.isPrivateFileTransferSupported, this.isMultipartyAudioSupported);

            IUserServicesSession session = this.sessionFactory.CreateSession(deviceIdentifier, pushTokenPolicy, devicePushToken, pushConnectionFactory, sessionId, fileTransferId, createdTime, supportedModality, supportedpreference, this.fileTransferServerExternalUrl, this.fileDownloadServerExternalUrl);

            // The handlers are attached once here and detached only in DisposeSession.
            session.Disconnected += this.OnSessionDisconnected;
            session.DevicePushTokenChanged += this.OnSessionDevicePushTokenChanged;
            return session;
        }

        /// <summary>
        /// Tries to add (or replace) the specified session to the collection of active sessions.
        /// </summary>
        /// <param name="newSession">The session to try adding (or replacing).</param>
        /// <returns>
        /// <c>true</c> if the specified session was added (or replaced); <c>false</c> if the session was not added because an inactive session exists in the collection.
        /// </returns>
        private bool TryAddOrUpdateSession(IUserServicesSession newSession)
        {
            Logger.Verbose("Trying to add or update the session '{0}' for device '{1}' and push token '{2}' by updating the sessions cache.", newSession, newSession.DeviceIdentifier, (newSession.DevicePushToken == null) ? "<none>" : newSession.DevicePushToken.ToString());
            // When the add succeeds, the result can list older sessions for the same device that
            // the cache has replaced and already removed.
            var result = this.sessionsCache.TryAddOrUpdateSession(newSession);
            if (!result.IsAddedOrUpdated)
            {
                return false;
            }

            // This is the common case: a first session for the device with nothing replaced.
            if (!result.RemovedSessions.Any())
            {
                return true;
            }

            foreach (IUserServicesSession session in result.RemovedSessions)
            {
                Logger.Info("Removed and disposed existing session '{0}' for device '{1}' as a new session has been created.", session, newSession.DeviceIdentifier);
                session.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Updates the session with push token mapping for the specified session to use the new push token.
        /// </summary>
        /// <param name="session">The session to update pushing token for.</param>
        /// <param name="newPushToken">The new push token.</param>
        /// <param name="oldPushToken">The old push token.</param>
        private void UpdateSessionsByPushToken(IUserServicesSession session, IDevicePushToken newPushToken, IDevicePushToken oldPushToken)
        {
            AssertionHelper.NotNull(session, "session");
            Logger.Verbose("Updating the push token for session '{0}' to '{1}' from '{2}' by updating the sessions cache.", session, (newPushToken == null) ? "<none>" : newPushToken.ToString(), (oldPushToken == null) ? "<none>" : oldPushToken.ToString());
            // Updating the mapping can displace other sessions that held the new push token. Those
            // sessions come back in RemovedSessions.
            AddOrUpdateSessionResult result = this.sessionsCache.TryUpdateSessionsByPushToken(session, newPushToken, oldPushToken);

            // When the cache did not apply the update, nothing is logged and no session is
            // disposed.
            if (!result.IsAddedOrUpdated)
            {
                return;
            }

            Logger.Info("Updated push token mapping for session '{0}' from '{1}' to '{2}'.", session, (oldPushToken == null) ? "<none>" : oldPushToken.ToString(), newPushToken);

            if (!result.RemovedSessions.Any())
            {
                return;
            }

            foreach (IUserServicesSession removedSession in result.RemovedSessions)
            {
                Logger.Info("Removed and disposed existing session '{0}' as a new session '{1}' is using the same push token '{2}'.", removedSession.SessionId, session.SessionId, newPushToken);
                // Displaced sessions are disposed with their handlers detached. They are not
                // marked terminated on the pool here.
                this.DisposeSession(removedSession);
            }
        }
    }
}
