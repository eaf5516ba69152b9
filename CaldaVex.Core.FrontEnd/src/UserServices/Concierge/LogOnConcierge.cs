namespace CaldaVex.Core.FrontEnd.UserServices.Concierge
{
    using System;
    using System.Security.Claims;
    using System.Threading.Tasks;

    using CaldaVex.Core.Common.Identity;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Monitoring;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;
    using CaldaVex.Core.FrontEnd.UserServices.Connection;
    using CaldaVex.Core.FrontEnd.UserServices.Connection.Validation;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Modality;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
    using CaldaVex.Core.FrontEnd.UserServices.Session;

    /// <summary>
    /// <para>The <see cref="LogOnConcierge" /> class is a concrete, non-shared implementation of an
    /// <see cref="ISecondLineConcierge" />. </para>
    /// <para>This class is designed for use with legacy services that communicated using log on requests. </para>
    ///
    /// <para>This class performs requests handles the full set of requests and logic required to handle a log on.
    /// This includes construction and use of all objects required to validate and then process
    /// a log on request and its associated device ID and authentication token. </para>
    ///
    /// <para>This full set of implementation for handling log on in this class can operate without support for
    /// optional additional concierges to handle push based connections but instead requires a concrete
    /// push controller for use. </para>
    /// </summary>
    public sealed class LogOnConcierge : ISecondLineConcierge
    {
        #region Fields

        /// <summary>
        /// <see cref="IUserServicesSessionsManager" /> to which sessions are created.
        /// </summary>
        private readonly IUserServicesSessionsManager sessionManager;

        /// <summary>
        /// <see cref="IPushConnectionFactory" /> used to create push connections for each user.
        /// </summary>
        private readonly IPushConnectionFactory pushConnectionFactory;

        /// <summary>
        /// <see cref="ILogOnConciergeStrategy" /> determining whether a connection described by a <see cref="IDeviceId" />
        /// will be handled my this concierge.
        /// </summary>
        private readonly ILogOnConciergeStrategy logOnConciergeStrategy;

        /// <summary>
        /// <see cref="IPushTokenPolicy" /> determining whether the provided device push token, if any, is valid.
        /// </summary>
        private readonly IPushTokenPolicy pushTokenPolicy;

        /// <summary>
        /// Object through which stopwatches can be created.
        /// </summary>
        private readonly IStopwatchFactory stopwatchFactory;

        /// <summary>
        /// Object capable of reporting whether the service is compliant with its licensing policy.
        /// </summary>
        private readonly IGlobalLicenseEnforcementPolicy globalLicenseEnforcementPolicy;

        /// <summary>
        /// <see cref="ITokenHandler" /> used to validate authentication tokens.
        /// </summary>
        private readonly ITokenHandler tokenHandler;

        /// <summary>
        /// Validator for log on requests.
        /// </summary>
        private readonly IClientRequestValidator logOnRequestValidator;

        #endregion

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="LogOnConcierge" /> class. </para>
        ///
        /// <para>The created <see cref="LogOnConcierge" /> will use the given
        /// <paramref name="logOnConciergeStrategy" />
        /// to dictate which log on requests are handled by this concierge. The given
        /// <paramref name="logOnConciergeStrategy" />
        /// is also used to determine the <see cref="IDeviceIdentifier" /> from an <see cref="IDeviceId" /> received
        /// from a
        /// client device.
        /// </para>
        /// <para>The given <paramref name="sessionManager" /> is used whenever a new session is to be created.</para>
        /// <para>The given <paramref name="pushConnectionFactory" /> will be used to create a new
        /// <see cref="IPushConnection" />
        /// for each logon to the service in response to the legacy login request.</para>
        /// <para>The given <paramref name="pushTokenPolicy" /> will determine whether or not a
        /// <see cref="IDevicePushToken" />
        /// received along with the log on request is valid. If valid, it will be extracted and passed to the created
        /// <see cref="IUserServicesSession" />.
        /// </para>
        /// <para>The given <paramref name="stopwatchFactory" /> is used to construct an <see cref="IStopwatch" /> for
        /// measuring some metrics
        /// </para>
        /// </summary>
        /// <param name="sessionManager">
        /// The <see cref="IUserServicesSessionsManager" /> used to create new <see cref="IUserServicesSession" />s.
        /// </param>
        /// <param name="pushConnectionFactory">
        /// The <see cref="IPushConnectionFactory" /> used to create new <see cref="IPushConnection" />s for all users
        /// upon logon.
        /// </param>
        /// <param name="logOnConciergeStrategy">
        /// The <see cref="ILogOnConciergeStrategy" /> used to determine the behaviour of this concierge.
        /// </param>
        /// <param name="pushTokenPolicy">
        /// The <see cref="IPushTokenPolicy" /> used to determine the validity, if any, of a
        /// <see cref="IDevicePushToken" />.
        /// </param>
        /// <param name="stopwatchFactory">The <see cref="IStopwatchFactory" /> used to create new stopwatches.</param>
        /// <param name="globalLicenseEnforcementPolicy">
        /// Used to check, at time of log on request, whether the service is
        /// currently compliant with its licensing policy and, if non-compliant, enforces the strict action specified by
        /// licence.
        /// </param>
        /// <param name="tokenHandler">The token handler to use to validate log on tokens.</param>
        /// <param name="logOnRequestValidator">
        /// Used to check whether a log on request is for a hub version that is unsupported by this service.
        /// </param>
        public LogOnConcierge(
            IUserServicesSessionsManager sessionManager,
            IPushConnectionFactory pushConnectionFactory,
            ILogOnConciergeStrategy logOnConciergeStrategy,
            IPushTokenPolicy pushTokenPolicy,
            IStopwatchFactory stopwatchFactory,
            IGlobalLicenseEnforcementPolicy globalLicenseEnforcementPolicy,
            ITokenHandler tokenHandler,
            IClientRequestValidator logOnRequestValidator)
        {
            AssertionHelper.NotNull(sessionManager, nameof(sessionManager));
            AssertionHelper.NotNull(logOnConciergeStrategy, nameof(logOnConciergeStrategy));
            AssertionHelper.NotNull(stopwatchFactory, nameof(stopwatchFactory));
            AssertionHelper.NotNull(globalLicenseEnforcementPolicy, nameof(globalLicenseEnforcementPolicy));
            AssertionHelper.NotNull(tokenHandler, nameof(tokenHandler));
            AssertionHelper.NotNull(logOnRequestValidator, nameof(logOnRequestValidator));

            // This reads the field, which has not been assigned yet, before the parameters are
            // copied into fields further down.
            if (this.pushConnectionFactory != null)
            {
                AssertionHelper.NotNull(pushTokenPolicy, nameof(pushTokenPolicy));
            }

            this.sessionManager = sessionManager;
            this.pushConnectionFactory = pushConnectionFactory;
            this.logOnConciergeStrategy = logOnConciergeStrategy;
            this.pushTokenPolicy = pushTokenPolicy;
            this.stopwatchFactory = stopwatchFactory;
            this.globalLicenseEnforcementPolicy = globalLicenseEnforcementPolicy;
            this.tokenHandler = tokenHandler;
            this.logOnRequestValidator = logOnRequestValidator;
        }

        #region ISecondLineConcierge Members

        /// <summary>
        /// Reports whether or not this concierge knows how to handle the given <see cref="IClientRequest" />.
        /// </summary>
        /// <param name="clientRequest">The received request to be determined whether or not it can be handled.</param>
        /// <returns>True if this concierge can handle the given <paramref name="clientRequest" />, otherwise false.</returns>
        public bool CanHandle(IClientRequest clientRequest)
        {
            AssertionHelper.NotNull(clientRequest, nameof(clientRequest));

            var logOnRequest = clientRequest as LogOnRequest;

            // A request that is not a LogOnRequest, or that has no device ID, is reported as not
            // handled instead of raising an error.
            return logOnRequest?.DeviceId != null
                && this.logOnConciergeStrategy.CanHandle(logOnRequest.DeviceId);
        }

        /// <summary>
        /// <para>Handles the received <paramref name="clientRequest" /> and, as a side effect,
        /// makes use of the provided <see cref="IPersistentConnection" />. </para>
        /// <para>Typically, <see cref="IClientRequest" />s do not make use of the persistent connection beyond
        /// validating whether they can be safely used by this concierge. However, some requests may make use of the
        /// received <see cref="IPersistentConnection" />, such as
        /// a <see cref="LogOnRequest" />
        /// which will use the given <paramref name="connection" /> to create a new <see cref="IUserServicesSession" />.
        /// </para>
        /// </summary>
        /// <param name="connection">
        /// The <see cref="IPersistentConnection" /> from/to which the <paramref name="clientRequest" /> was received.
        /// </param>
        /// <param name="clientRequest">The <see cref="IClientRequest" /> received from the given connection.</param>
        /// <returns>
        /// True if the given <paramref name="clientRequest" />
        /// was handled entirely from this concierge,
        /// otherwise false if the given <paramref name="clientRequest" /> is only partially handled
        /// or came from an
        /// unrecognized,
        /// sequence.
        /// </returns>
        public async Task<bool> HandleRequestAsync(IPersistentConnection connection, IClientRequest clientRequest)
        {
            AssertionHelper.NotNull(connection, nameof(connection));
            AssertionHelper.NotNull(clientRequest, nameof(clientRequest));

            // The check before this request is handle is the CanHandle() method and not an implicit cast.
            var logOnRequest = clientRequest as LogOnRequest;
            // CanHandle is expected to be called first; this check guards against callers that
            // skip it.
            if (logOnRequest == null)
            {
                throw new ArgumentException(string.Format("Cannot handle unknown mobile client request '{0}'.", clientRequest));
            }

            try
            {
                // Validation failures are rethrown as ArgumentException, so every rejected request
                // leaves this method as the same exception type.
                ValidityAssertionHelper.AssertDataValid<IClientRequest, ClientRequestValidationErrorCode>(
                    this.logOnRequestValidator, clientRequest, "log on request validation");
            }
            catch (ValidationException<ClientRequestValidationErrorCode> e)
            {
                throw new ArgumentException(
                    string.Format("Cannot handle log on request '{0}'.", clientRequest), e);
            }

            var deviceId = logOnRequest.DeviceId;
            var pushToken = logOnRequest.DevicePushToken;

            // The strategy is asked again because HandleRequestAsync can be called without a
            // preceding CanHandle check.
            if (!this.logOnConciergeStrategy.CanHandle(deviceId))
            {
                throw new ArgumentException("Cannot handle log on request with unknown device ID '" + (deviceId?.ToString() ?? "<none>") + "'.");
            }

            // A missing push token is allowed; the two checks below run only when the device sent
            // one.
            if (pushToken != null)
            {
                // Push token provided but no concrete implementation of push connections that will use them.
                if (this.pushConnectionFactory == null)
                {
                    throw new ArgumentException(
                        string.Format("Cannot handle log on request with push token '{0}' as connectivity is not enabled.", pushToken));
                }

                // Push token provided but the policy has determined it is not valid.
                if (!this.pushTokenPolicy.IsValidPushToken(pushToken))
                {
                    throw new ArgumentException(
                        string.Format("Cannot handle log on request with unknown push token '{0}'.", pushToken));
                }
            }

            // Check if the service is compliant with its licensing policy.
            await this.globalLicenseEnforcementPolicy.AssertCompliantAsync();

            // The stopwatch covers resolving the device identifier, the push token and the claims
            // identity, and stops before the session is created.
            var stopwatch = this.stopwatchFactory.Create();
            stopwatch.Start();

            var deviceIdentifier = this.logOnConciergeStrategy.GetDeviceIdentifier(deviceId);
            // The push token is only converted after the checks above, so a token that reaches
            // here was judged valid by the same policy.
            var devicePushToken = pushToken != null ? this.pushTokenPolicy.GetPushToken(pushToken) : null;
            var presenceState = logOnRequest.PresenceState;
            var synchronizationId = logOnRequest.SynchronizationId;

            Logger.Verbose(
                "Retrieving log on credentials for resolved device ID '{0}' and push token '{1}' using persistent " +
                "connection '{2}' and concierge strategy '{3}'.",
                deviceIdentifier,
                devicePushToken?.ToString() ?? "<none>",
                connection,
                this.logOnConciergeStrategy);

            // Token validation runs synchronously on this call, and its exceptions pass straight
            // up to the caller.
            var claimsIdentity = this.GetClaimsIdentity(logOnRequest);

            var elapsed = stopwatch.Stop();

            var logOnRequestData = new LogOnRequestData(
                presenceState,
                GetSupportedModalities(logOnRequest.DisabledModalities, logOnRequest.ClientUnsupportedModalities),
                synchronizationId);

            Logger.Verbose(
                "Completing concierge process for device '{0}' and connection '{1}' by creating session with resolved " +
                "claims identity '{2}' and log on data '{3}' and concierge process interval was '{4}' ms.",
                deviceIdentifier,
                connection,
                claimsIdentity.ToFriendlyString(),
                logOnRequestData,
                elapsed.TotalMilliseconds);

            // The policy and the factory are passed on to the session manager; the factory may be
            // null when no push connectivity is configured.
            await this.sessionManager.CreateSessionAsync(
                claimsIdentity,
                logOnRequestData,
                deviceIdentifier,
                this.pushTokenPolicy,
                devicePushToken,
                connection,
                this.pushConnectionFactory);

            // Returning true means the request was handled fully; every failure leaves as an
            // exception instead of false.
            return true;
        }

        /// <summary>
        /// Build a set of supported modalities given the disabled modalities and the modalities the client
        /// has not declared their support for.
        /// </summary>
        /// <param name="disabledModalities">Modalities that have been disabled for a user.</param>
        /// <param name="clientUnsupportedModalities">Modalities the client has not declared their support for.</param>
        /// <returns>Computed supported modalities.</returns>
        private static SupportedModalities GetSupportedModalities(
            UserConfigurableModalities disabledModalities, 
            ClientConfigurableModalities clientUnsupportedModalities)
        {
            // The method starts from all four modalities and only ever removes flags from that
            // set.
            var supportedModalities = SupportedModalities.InstantMessaging
                                      | SupportedModalities.GroupChat
                                      | SupportedModalities.PrivateAudio
                                      | SupportedModalities.MultipartyAudio;

            // Disabling group chat removes only group chat and leaves the other modalities to the
            // later checks.
            if (disabledModalities.HasFlag(UserConfigurableModalities.GroupChat))
            {
                supportedModalities &= ~SupportedModalities.GroupChat;
            }

            // Disabling instant messaging also removes both audio modalities and returns at once.
            // For example, with group chat and instant messaging both disabled the result is
            // empty.
            if (disabledModalities.HasFlag(UserConfigurableModalities.InstantMessaging))
            {
                supportedModalities &= ~SupportedModalities.InstantMessaging;
                supportedModalities &= ~SupportedModalities.PrivateAudio;
                supportedModalities &= ~SupportedModalities.MultipartyAudio;
                return supportedModalities;
            }
            
            // A client that does not support private audio also loses multiparty audio, and the
            // multiparty check below is skipped.
            if (clientUnsupportedModalities.HasFlag(ClientConfigurableModalities.PrivateAudio))
            {
                supportedModalities &= ~SupportedModalities.PrivateAudio;
                supportedModalities &= ~SupportedModalities.MultipartyAudio;
                return supportedModalities;
            }

            // Multiparty audio alone can be removed. For example, with no user-disabled modalities
            // and only multiparty audio unsupported by the client, the result is instant
            // messaging, group chat and private audio.
            if (clientUnsupportedModalities.HasFlag(ClientConfigurableModalities.MultipartyAudio))
            {
                supportedModalities &= ~SupportedModalities.MultipartyAudio;
            }

            return supportedModalities;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Retrieve a <see cref="ClaimsIdentity"/> from the <see cref="LogOnRequest"/>'s authentication token.
        /// </summary>
        /// <param name="logOnRequest">Log on request providing authentication token.</param>
        /// <returns>Claims identity recovered from authentication token.</returns>
        private ClaimsIdentity GetClaimsIdentity(LogOnRequest logOnRequest)
        {
            AssertionHelper.NotNull(logOnRequest, nameof(logOnRequest));

            return this.GetClaimsIdentityFromAuthenticationToken(logOnRequest.AuthenticationToken);
        }

        /// <summary>
        /// Retrieves the computed <see cref="ClaimsIdentity" /> from a given authentication token.
        /// </summary>
        /// <param name="authenticationToken">
        /// The authentication token with which the <see cref="ClaimsIdentity" />
        /// will be computed.
        /// </param>
        /// <returns>The identity to be assigned to a session, computed from the given authentication token.</returns>
        private ClaimsIdentity GetClaimsIdentityFromAuthenticationToken(string authenticationToken)
        {
            // An empty or missing token fails here, before the token handler is called.
            AssertionHelper.NotNullOrEmpty(authenticationToken, nameof(authenticationToken));

            var validationResult = this.tokenHandler.ValidateToken(authenticationToken);

            // Only the claims identity is taken from the validation result; all other parts of the
            // result are ignored.
            return validationResult.ClaimsIdentity;
        }

        #endregion
    }
}
