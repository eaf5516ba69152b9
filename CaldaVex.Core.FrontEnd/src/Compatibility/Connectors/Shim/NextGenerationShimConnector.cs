/*
 * Adapts a next-generation collaboration connector to the legacy IConnector interface. Legacy
 * calls are dispatched, mostly through the execution context, to group, users, messaging and
 * preferences helpers that one factory builds over the shared connector and shim state. Results
 * flow back as legacy ChatEvents: the helpers' ChatEventAdded events and the connector's
 * Disconnected and ActiveEndpointChanged events are all re-raised through the single
 * ChatEventAdded event. LogOn checks the license, resolves the identity, logs on, optionally loads
 * preferences and auto-joins the dock, then reports success and the server time. The isConnected
 * flag is set by a completed log on and cleared on disconnect, and it decides whether Dispose
 * resets presence.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim.Formatting;
using CaldaVex.Core.FrontEnd.Compatibility.Model;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using CaldaVex.Core.FrontEnd.Compatibility.Model.FileTransfer;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Search;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.Common.Monitoring;
using ChatType = CaldaVex.Core.FrontEnd.Compatibility.Model.ChatType;
using PresenceState = CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState;
using NextGenChatType = CaldaVex.Core.Collaboration.Model.ChatType;
using NextGenPresenceState = CaldaVex.Core.Collaboration.Model.Users.PresenceState;
using UserField = CaldaVex.Core.FrontEnd.Compatibility.Model.Search.UserField;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    public sealed class NextGenerationShimConnector : IConnector
    {
        /// <summary>
        /// The wrapped next-generation connector. The helpers are created over this same instance,
        /// and Dispose releases it only after they are disposed.
        /// </summary>
        private readonly IShimmableConnector newConnector;
        private readonly IIdentityConnector identityConnector;
        /// <summary>
        /// Passed to the helper factory, so the logged-on user id read by GetUserIdentity and by
        /// the preferences failure handler comes from the same state the helpers use.
        /// </summary>
        private readonly IShimConnectorState shimConnectorState;
        private readonly IShimGroupHelper groupHelper;
        private readonly IShimUsersHelper usersHelper;
        private readonly IShimMessagingHelper messagingHelper;
        private readonly IShimPreferencesHelper preferencesHelper;
        private readonly ICapabilitiesProvider capabilitiesProvider;
        /// <summary>
        /// The modalities given at construction decide the starting presence and which length
        /// capabilities are reported at log on. GetStoryMaxLength and GetMessageMaxLength check the
        /// connector's own SupportedModalities instead.
        /// </summary>
        private readonly SupportedModalities supportedModalities;
        private readonly ITimestampProvider timestampProvider;
        private readonly IExecutionContext executionContext;
        private readonly IGlobalLicenseEnforcementPolicy globalLicenseEnforcementPolicy;
        /// <summary>
        /// Only ApplicationType.Agent changes behaviour here. It withholds the starting presence on
        /// log on and turns on presence resets in LogOff and Dispose.
        /// </summary>
        private readonly ApplicationType applicationType;
        private readonly IStopwatchFactory stopwatchFactory;
        /// <summary>
        /// Becomes true only at the end of a fully successful LogOn and becomes false in
        /// OnDisconnected. Dispose reads it to decide whether presence still needs resetting.
        /// </summary>
        private bool isConnected;
        public NextGenerationShimConnector(IShimmableConnector connector, IIdentityConnector identityConnector, ICapabilitiesProvider capabilitiesProvider,
            IShimConnectorState shimConnectorState, IShimHelperFactory helperFactory,
            IMessageFormatter<IMessageContent, BaseLegacyFcfFormattedMessage> inboundMessageFormatter, IMessageFormatter<BaseLegacyFcfFormattedMessage, IMessageContent> outboundMessageFormatter,
            ITimestampProvider timestampProvider, SupportedModalities supportedModalities, IExecutionContext executionContext, IGlobalLicenseEnforcementPolicy globalLicenseEnforcementPolicy, ApplicationType applicationType, IStopwatchFactory stopwatchFactory)
        {
            // Every reference argument is checked before any field is stored; supportedModalities
            // and applicationType are not checked.
            AssertionHelper.NotNull(connector, nameof(connector));
            AssertionHelper.NotNull(identityConnector, nameof(identityConnector));
            AssertionHelper.NotNull(capabilitiesProvider, nameof(capabilitiesProvider));
            AssertionHelper.NotNull(shimConnectorState, nameof(shimConnectorState));
            AssertionHelper.NotNull(helperFactory, nameof(helperFactory));
            AssertionHelper.NotNull(inboundMessageFormatter, nameof(inboundMessageFormatter));
            AssertionHelper.NotNull(outboundMessageFormatter, nameof(outboundMessageFormatter));
            AssertionHelper.NotNull(timestampProvider, nameof(timestampProvider));
            AssertionHelper.NotNull(executionContext, nameof(executionContext));
            AssertionHelper.NotNull(globalLicenseEnforcementPolicy, nameof(globalLicenseEnforcementPolicy));
            AssertionHelper.NotNull(stopwatchFactory, nameof(stopwatchFactory));

            this.newConnector = connector;
            this.identityConnector = identityConnector;
            this.capabilitiesProvider = capabilitiesProvider;
            this.supportedModalities = supportedModalities;
            this.shimConnectorState = shimConnectorState;
            this.timestampProvider = timestampProvider;
            this.executionContext = executionContext;
            this.globalLicenseEnforcementPolicy = globalLicenseEnforcementPolicy;
            this.applicationType = applicationType;
            this.stopwatchFactory = stopwatchFactory;

            // All four helpers are built in one call over the same connector, state, both message
            // formatters and the timestamp provider.
            var shimHelpers = helperFactory.CreateHelpers(newConnector, shimConnectorState, inboundMessageFormatter, outboundMessageFormatter, timestampProvider);
            groupHelper = shimHelpers.GroupHelper;
            usersHelper = shimHelpers.UsersHelper;
            messagingHelper = shimHelpers.MessagingHelper;
            preferencesHelper = shimHelpers.PreferencesHelper;

            // Must run after the helper fields are assigned because it subscribes to their
            // ChatEventAdded events. Moving it earlier would dereference unassigned helpers.
            RegisterEventHandlers();
        }
        /// <summary>
        /// The only outward channel for results. Helper events, connector disconnects, endpoint
        /// changes, log on outcomes and server time all arrive here as legacy ChatEvent instances.
        /// </summary>
        public event EventHandler<ChatEventEventArgs<ChatEvent>> ChatEventAdded;
        public ClientDeviceType ClientDeviceType { get; set; }
        public string ClientState { get; set; }
        /// <summary>
        /// Always false for this connector, regardless of the isExternal flag that a successful log
        /// on reports inside LogOnSuccessEvent.
        /// </summary>
        public bool IsExternal => false;
        public void AcceptChatRequest(string requestId)
        {
            // The request id goes to Run as its state argument and comes back as ri, so the
            // delegate captures nothing. The same pattern recurs in the single-argument calls
            // below.
            executionContext.Run(ri =>
            {
                messagingHelper.AcceptChatRequest(ri);
            }, requestId);
        }
        public void AddContact(string contactId)
        {
            executionContext.Run(ci =>
            {
                usersHelper.AddContact(ci);
            }, contactId);
        }
        /// <summary>
        /// Raises through the same path as AddImmediateEvent. Helper events forwarded by
        /// OnEventAdded also end up here.
        /// </summary>
        public void AddEvent(ChatEvent chatEvent)
        {
            AddImmediateEvent(chatEvent);
        }
        public void ChangeComposingState(string chatId, ComposingState composingState)
        {
            // With several arguments, the delegate captures them instead. Run receives null as its
            // state, typed as object so that the generic call resolves.
            executionContext.Run<object>(_ =>
            {
                messagingHelper.ChangeComposingState(chatId, composingState);
            }, null);
        }
        public void CloseChat(string chatId)
        {
            executionContext.Run(ci =>
            {
                messagingHelper.CloseChat(ci);
            }, chatId);
        }
        public void DeclineChatRequest(string requestId)
        {
            executionContext.Run(ri =>
            {
                messagingHelper.DeclineChatRequest(ri);
            }, requestId);
        }
        /// <summary>
        /// Teardown runs inside the execution context. Connector handlers are removed first, so a
        /// disconnect during teardown raises no event. Helper handlers are removed only after the
        /// helpers are disposed, so events they raise while disposing are still forwarded. The
        /// connector is disposed last because every helper was built on it.
        /// </summary>
        public void Dispose()
        {
            executionContext.Run<object>(async _ =>
            {
                UnregisterConnectorEventHandlers();

                // Presence is only reset for an agent application that completed log on.
                if (applicationType == ApplicationType.Agent && isConnected)
                {
                    await usersHelper.ResetPresenceAsync();
                }

                groupHelper.Dispose();
                messagingHelper.Dispose();
                preferencesHelper.Dispose();
                usersHelper.Dispose();
                UnregisterHelperEventHandlers();

                newConnector.Dispose();
            }, null);
        }
        /// <summary>
        /// Reads the id from the shared state. An InvalidOperationException thrown while reading it
        /// becomes a null result instead of propagating.
        /// </summary>
        public string GetUserIdentity()
        {
            try
            {
                return shimConnectorState.LoggedOnUserId;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
        public void GetChatId(string chatName, ChatType chatType)
        {
            executionContext.Run<object>(_ =>
            {
                groupHelper.GetChatId(chatName, chatType);
            }, null);
        }
        /// <summary>
        /// Run hands back the connector's task, and Result blocks the caller until the filter id
        /// arrives. A failure inside that task surfaces from Result as an AggregateException.
        /// </summary>
        public string CreateFilterId()
        {
            return executionContext.Run<object, Task<string>>(_ =>
            {
                return newConnector.CreateFilterIdAsync();
            }, null).Result;
        }
        public void JoinGroup(string groupId)
        {
            executionContext.Run(gi =>
            {
                groupHelper.JoinGroup(gi);
            }, groupId);
        }
        public void LeaveGroup(string groupId)
        {
            executionContext.Run(gi =>
            {
                groupHelper.LeaveGroup(gi);
            }, groupId);
        }
        public void LoadPreferences(PreferencesLoadOptions loadOptions)
        {
            executionContext.Run(lo =>
            {
                preferencesHelper.LoadPreferences(lo);
            }, loadOptions);
        }
        /// <summary>
        /// Reports its outcome only through ChatEventAdded. Success produces a LogOnSuccessEvent
        /// and later a ServerTimeEvent; a handled failure produces an ErrorEvent of type
        /// LogOnFailed. Exception types not caught below leave the async delegate and are not
        /// turned into events here.
        /// </summary>
        public void LogOn(ClaimsIdentity claimsIdentity, PresenceState presenceState, bool joinGroupsAndSubscribeUsers,
                PreferencesLoadOptions preferencesLoadOptions)
        {
            executionContext.Run<object>(async _ =>
            {
                Logger.Verbose("Beginning log on with identity '{0}' by determining whether the system is compliant with the global license using policy '{1}'.", claimsIdentity.ToFriendlyString(), globalLicenseEnforcementPolicy);

                try
                {
                    // The license check comes before any identity work. A non-compliant result
                    // ends the log on with ServerLicenseNonCompliant, without touching either
                    // connector, and leaves isConnected as it was.
                    await globalLicenseEnforcementPolicy.AssertCompliantAsync();
                }
                catch (LicenseComplianceException)
                {
                    Logger.Verbose("Abandoning log on with identity '{0}' as the system has been determined to be non-compliant with the global license according to policy '{1}'. An error event will be immediately return.", claimsIdentity.ToFriendlyString(), globalLicenseEnforcementPolicy);
                    AddImmediateEvent(new ErrorEvent(ErrorType.LogOnFailed, ErrorCode.ServerLicenseNonCompliant));
                    Logger.Warn("A log on has been rejected as the system is not in compliance with the global license policy '{0}'.", globalLicenseEnforcementPolicy);
                    return;
                }

                Logger.Verbose("Performing log on with identity '{0}', presence state '{1}', preferences load options '{2}' and auto-join '{3}' by resolving identity using identity connector '{4}' as the system has been declared compliant with the global license via policy '{5}'.", claimsIdentity.ToFriendlyString(), presenceState, preferencesLoadOptions?.ToString() ?? "<none>", joinGroupsAndSubscribeUsers, identityConnector, globalLicenseEnforcementPolicy);
                // One stopwatch times the stages. Each Split below feeds the log line for the
                // stage just finished: identity resolution, connector log on, preferences load and
                // final processing.
                var stopwatch = stopwatchFactory.Create();
                stopwatch.Start();

                try
                {
                    // Claims transformation failures from this call are mapped to legacy error
                    // codes in the first catch below.
                    var transformedIdentity = await identityConnector.ResolveClaimsIdentityAsync(claimsIdentity);
                    // A starting presence is only passed to the connector when this is not a
                    // agent application and instant messaging is a supported modality. In every other case
                    // null is passed and the connector's own default applies.
                    var nextGenPresenceState = applicationType != ApplicationType.Agent && supportedModalities.HasFlag(SupportedModalities.InstantMessaging)
                        ? LegacyToNextGenTypeConverter.ToNextGenPresenceState(presenceState)
                        : (NextGenPresenceState?)null;

                    var split = stopwatch.Split();
                    Logger.Verbose("Performing log on with resolved identity '{0}' and presence state '{1}'. Identity resolution occurred in '{2}' ms.", transformedIdentity.ToFriendlyString(), nextGenPresenceState?.ToString() ?? "<none>", split.TotalInterval.TotalMilliseconds);

                    // The connector logs on with the resolved identity, not with the caller's
                    // original claims.
                    var logOnResult = await newConnector.LogOnAsync(transformedIdentity, nextGenPresenceState);

                    string localUserId = logOnResult.LocalUserId;

                    // Set whether or not preferences load, and before the success event is raised.
                    // The dock auto-join further down also needs loaded preferences.
                    usersHelper.AutoSubscribeUsers = joinGroupsAndSubscribeUsers;

                    PreferencesBundle legacyPreferences = null;

                    split = stopwatch.Split();

                    // Null load options skip the preferences stage. legacyPreferences then stays
                    // null in the success event, and the dock auto-join is skipped.
                    if(preferencesLoadOptions == null)
                    {
                        Logger.Verbose("Skipping preferences load for newly logged on user '{0}' and sending log on success as no load options are specified. Time taken for log on was '{1}'.", localUserId, split.ToStringMilliseconds());
                    }
                    else
                    {
                        Logger.Verbose("Loading preferences for newly logged on user '{0}' as second stage of log on process with load options '{1}'. Time taken for log on was '{2}'.", localUserId, preferencesLoadOptions, split.ToStringMilliseconds());
                        // A PreferencesLoadException from here lands in its own catch below. That
                        // catch also logs the user off, because by this point the connector log on
                        // has already succeeded.
                        legacyPreferences = await preferencesHelper.LoadPreferencesAsync(preferencesLoadOptions);

                        split = stopwatch.Split();
                        Logger.Verbose("Sending log on success for '{0}' with new preferences '{1}'. Time taken for preferences load was '{2}'.", localUserId, preferencesLoadOptions, split.ToStringMilliseconds());
                    }

                    // Maximum lengths are formatted with the invariant culture so the capability
                    // strings do not depend on the server's locale. Without the instant messaging
                    // modality (for stories, group chat) they are null and the connector is not
                    // asked for them.
                    var capabilitiesDictionary = capabilitiesProvider.GetCapabilities(supportedModalities, newConnector.UserIdPrefix, newConnector.GroupIdPrefix,
                        supportedModalities.HasFlag(SupportedModalities.InstantMessaging) ? newConnector.GetMaxMessageLength(NextGenChatType.Private).MaxFormattedLength.ToString(CultureInfo.InvariantCulture) : null,
                        supportedModalities.HasFlag(SupportedModalities.GroupChat) ? newConnector.GetMaxStoryLength(NextGenChatType.Group).MaxFormattedLength.ToString(CultureInfo.InvariantCulture) : null);

                    // The presence states sent in the success event come from the capabilities
                    // provider, not from the log on result.
                    var presenceStates = capabilitiesProvider.PresenceStates;
                    // True when any ExternalStateMetadata entry reports IsExternal. With no such
                    // entries, for example when the metadata is empty, the result is false.
                    var isExternal = logOnResult.Metadata.OfType<ExternalStateMetadata>().Any(esm => esm.IsExternal);

                    // The local user id fills both user id arguments of the success event. The
                    // event is raised before any dock group is joined or user subscribed.
                    AddImmediateEvent(new LogOnSuccessEvent(logOnResult.LocalUserId, logOnResult.LocalUserId, legacyPreferences, capabilitiesDictionary, presenceStates, isExternal));

                    // Example: joinGroupsAndSubscribeUsers is true but no load options were given.
                    // legacyPreferences is then null, so the else branch logs "no preferences were
                    // loaded" and nothing is joined.
                    if(legacyPreferences != null && joinGroupsAndSubscribeUsers)
                    {
                        Logger.Verbose("Auto-joining and subscribing users in dock of length '{0}' as part of log on process.", legacyPreferences.Dock.Count);
                        // Each group is joined by its own JoinGroup call, while users are
                        // subscribed in a single SubscribeUser call over the whole distinct set.
                        JoinDockGroups(legacyPreferences.Dock);
                        SubscribeDockUsers(legacyPreferences.Dock);
                    }
                    else
                    {
                        Logger.Verbose("Skipping auto-joining profile for '{0}' as {1}.", localUserId, legacyPreferences == null ? "no preferences were loaded" : "auto-joining profile is disabled");
                    }

                    var utcTimestamp = timestampProvider.GetUtcTimestamp();
                    // The clock is read through the timestamp provider and converted to Unix time
                    // by TimeUtilities for the legacy ServerTimeEvent.
                    var clientServerTime = TimeUtilities.GetUnixTimeFromDateTime(utcTimestamp);
                    Logger.Verbose("Adding local server time event of '{0}' ('{1}') for '{2}' as final stage of log on process.", clientServerTime, utcTimestamp, localUserId);
                    AddEvent(new ServerTimeEvent(clientServerTime));

                    split = stopwatch.Split();
                    Logger.Info("Log on process for '{0}' has completed. Time taken for processing preferences and sending results was '{1}'.", logOnResult.LocalUserId, split.ToStringMilliseconds());

                    // Set last. Any exception in the stages above therefore leaves the flag as it
                    // was, and Dispose's presence reset depends on it.
                    isConnected = true;
                }
                catch (ClaimsTransformationException cte)
                {
                    // Failure reasons map to legacy codes as follows. UserNotEnabled, UserNotFound
                    // and ValidCredentialsNotFound give AdLookupFailed. Both credential reasons
                    // give AuthenticateFailed. InfrastructureUnavailable gives ServerError, and
                    // OperationTimedOut gives TimedOut. Any other reason keeps Unspecified.
                    var errorCode = ErrorCode.Unspecified;

                    switch (cte.FailureReason)
                    {
                        case ClaimsTransformationFailureReason.UserNotEnabled:
                            Logger.Verbose("Sending AD lookup failed error event for '{0}' because the user is not enabled for CaldaVex. See the exception for details.", cte, claimsIdentity.ToFriendlyString());
                            errorCode = ErrorCode.AdLookupFailed;
                            break;
                        case ClaimsTransformationFailureReason.UserNotFound:
                            Logger.Verbose("Sending AD lookup failed error event for '{0}' because the user has not been found. See the exception for details.", cte, claimsIdentity.ToFriendlyString());
                            errorCode = ErrorCode.AdLookupFailed;
                            break;
                        case ClaimsTransformationFailureReason.InfrastructureUnavailable:
                            Logger.Verbose("Sending server error event for '{0}' because the infrastructure is not available. See the exception for details.", cte, claimsIdentity.ToFriendlyString());
                            errorCode = ErrorCode.ServerError;
                            break;
                        case ClaimsTransformationFailureReason.OperationTimedOut:
                            Logger.Verbose("Sending server error event for '{0}' because the operation timed out. See the exception for details.", cte, claimsIdentity.ToFriendlyString());
                            errorCode = ErrorCode.TimedOut;
                            break;
                        case ClaimsTransformationFailureReason.CredentialsInvalid:
                            Logger.Verbose("Sending authenticate failed error event for '{0}' because the user credentials are invalid. See the exception for details.", cte, claimsIdentity.ToFriendlyString());
                            errorCode = ErrorCode.AuthenticateFailed;
                            break;
                        case ClaimsTransformationFailureReason.CredentialsInvalidFormat:
                            Logger.Verbose("Sending authenticate failed error event for '{0}' because the user credentials have an unrecognized format. See the exception for details.", cte, claimsIdentity.ToFriendlyString());
                            errorCode = ErrorCode.AuthenticateFailed;
                            break;
                        case ClaimsTransformationFailureReason.ValidCredentialsNotFound:
                            Logger.Verbose("Sending AD lookup failed error event for '{0}' because valid user credentials could not be resolved. See the exception for details.", cte, claimsIdentity.ToFriendlyString());
                            errorCode = ErrorCode.AdLookupFailed;
                            break;
                        default:
                            Logger.Verbose("Sending an unspecified error event for '{0}' because the user claims could not be resolved. See the exception for details.", cte, claimsIdentity.ToFriendlyString());
                            break;
                    }

                    // Every claims failure ends in exactly one LogOnFailed event. Every reason is
                    // logged at Verbose level, unlike the later handlers, which mostly log errors.
                    AddImmediateEvent(new ErrorEvent(ErrorType.LogOnFailed, errorCode));
                }
                catch (AuthenticationException ae)
                {
                    // Only InvalidCredentials becomes AuthenticateFailed. Every other reason is
                    // logged as an error and sent as Unspecified.
                    var errorCode = ErrorCode.Unspecified;

                    if(ae.FailureReason == AuthenticationFailureReason.InvalidCredentials)
                    {
                        Logger.Verbose("Sending authentication error event for '{0}' because the credentials are invalid. See the exception for details.", ae, claimsIdentity.ToFriendlyString());
                        errorCode = ErrorCode.AuthenticateFailed;
                    }
                    else
                    {
                        Logger.Error("Log on failed for '{0}'. Sending unspecified error event. See the exception for details.", ae, claimsIdentity.ToFriendlyString());
                    }

                    AddImmediateEvent(new ErrorEvent(ErrorType.LogOnFailed, errorCode));
                }
                catch (ConnectionException ce)
                {
                    // Connection failures default to UnableToConnectServer. The ModalityNotEnabled
                    // reason is reported as AuthenticateFailed instead.
                    var errorCode = ErrorCode.UnableToConnectServer;

                    if (ce.FailureReason == ConnectionFailureReason.ModalityNotEnabled)
                    {
                        Logger.Error("Log on failed for '{0}' because the user is not enabled for a rqeuired modality. Sending authentication error event. See the exception for details.", ce, claimsIdentity.ToFriendlyString());
                        errorCode = ErrorCode.AuthenticateFailed;
                    }
                    else
                    {
                        Logger.Error("Log on failed for '{0}' because of a connection error. Sending unable to connect error event. See the exception for details.", ce, claimsIdentity.ToFriendlyString());
                    }

                    AddImmediateEvent(new ErrorEvent(ErrorType.LogOnFailed, errorCode));
                }
                catch (TimeoutException te)
                {
                    Logger.Error("Log on failed for '{0}' because the process timed out. Sending timed out error event. See the exception for details.", te, claimsIdentity.ToFriendlyString());
                    // A TimeoutException from any stage, including the preferences load, maps to
                    // TimedOut, the same code as the OperationTimedOut claims reason above.
                    AddImmediateEvent(new ErrorEvent(ErrorType.LogOnFailed, ErrorCode.TimedOut));
                }
                catch (PreferencesLoadException ple)
                {
                    // Unlike the other handlers, this one logs the logged-on user id from the
                    // shared state rather than the claims identity.
                    Logger.Error("Log on failed for '{0}' because the preferences failed to load. Sending preferences error event and forcing log out. See the exception for details.", ple, shimConnectorState.LoggedOnUserId);
                    AddImmediateEvent(new ErrorEvent(ErrorType.LogOnFailed, ErrorCode.PreferencesError));
                    // The connector is already logged on here, so LogOff is called to undo it.
                    // LogOff schedules its own Run, saves preferences with null dock, invitations
                    // and custom preferences, and on success raises a Disconnected event after
                    // this LogOnFailed event.
                    LogOff(string.Empty);
                }
                catch (InvalidOperationException ioe)
                {
                    // ObjectDisposedException derives from InvalidOperationException, and
                    // ArgumentNullException derives from ArgumentException. Both therefore also
                    // map to BadConfiguration here and below.
                    Logger.Error("Logging on failed for '{0}' because of an invalid operation. Sending bad configuration error event. See the exception for details.", ioe, claimsIdentity.ToFriendlyString());
                    AddImmediateEvent(new ErrorEvent(ErrorType.LogOnFailed, ErrorCode.BadConfiguration));
                }
                catch (NotSupportedException nse)
                {
                    Logger.Error("Logging on failed for '{0}' as the operation was not supported. Sending bad configuration error event. See the exception for details.", nse, claimsIdentity.ToFriendlyString());
                    AddImmediateEvent(new ErrorEvent(ErrorType.LogOnFailed, ErrorCode.BadConfiguration));
                }
                catch (ArgumentException ae)
                {
                    Logger.Error("Logging on failed for '{0}' as one or more of the arguments used caused an exception. Sending bad configuration error event. See the exception for details.", ae, claimsIdentity.ToFriendlyString());
                    AddImmediateEvent(new ErrorEvent(ErrorType.LogOnFailed, ErrorCode.BadConfiguration));
                }
            }, null);
        }
        /// <summary>
        /// Both shorter overloads pass null for every missing argument, including the completion
        /// callback.
        /// </summary>
        public void LogOff(string quitMessage)
        {
            LogOff(null, null, null, quitMessage, null);
        }
        public void LogOff(ICollection<Node> dock, ICollection<GroupInvitation> invitations, IDictionary<string, string> customPreferences, string quitMessage)
        {
            LogOff(dock, invitations, customPreferences, quitMessage, null);
        }
        /// <summary>
        /// Saving preferences and, for agents, resetting presence run concurrently. The connector
        /// log off starts only after both finish. The callback then runs and a Disconnected event
        /// is raised.
        /// </summary>
        public void LogOff(ICollection<Node> dock, ICollection<GroupInvitation> invitations, IDictionary<string, string> customPreferences, string quitMessage, Action logOffCompletedCallback)
        {
            executionContext.Run<object>(async _ =>
            {
                try
                {
                    var logOffSaveTask = preferencesHelper.SavePreferencesAsync(dock, invitations, customPreferences);
                    // Only agent applications reset presence on log off. Other application types
                    // use an already completed task so that WhenAll still waits on the save.
                    var logOffPresenceTask = applicationType == ApplicationType.Agent
                        ? usersHelper.ResetPresenceAsync()
                        : Task.CompletedTask;
                    // If both tasks fail, the await rethrows only the first task's exception.
                    // Neither the connector log off nor the callback runs in that case.
                    await Task.WhenAll(logOffSaveTask, logOffPresenceTask);
                    await newConnector.LogOffAsync();
                    // Invoked before the Disconnected event, and only when both the save and the
                    // connector log off completed without throwing.
                    logOffCompletedCallback?.Invoke();

                    // Raised with no error code, unlike the Unspecified code that OnDisconnected
                    // sends when the connector reports a disconnect.
                    AddEvent(new ErrorEvent(ErrorType.Disconnected));
                }
                catch (InvalidOperationException ioe)
                {
                    Logger.Error("Logging off failed due to an invalid operation.", ioe);
                    AddEvent(new ErrorEvent(ErrorType.LogOffFailed, ErrorCode.Unspecified));
                }
            }, null);
        }
        public void RemoveContact(string contactId)
        {
            executionContext.Run(ci =>
            {
                usersHelper.RemoveContact(ci);
            }, contactId);
        }
        public void RequestChatHistory(string chatId, int lines, string requestId)
        {
            executionContext.Run<object>(_ =>
            {
                groupHelper.RequestChatHistory(chatId, lines, requestId);
            }, null);
        }
        public void RequestGroupList(string criteria)
        {
            executionContext.Run(c =>
            {
                groupHelper.RequestGroupList(c);
            }, criteria);
        }
        public void RequestGroupInfoByName(string[] groupNames)
        {
            executionContext.Run(gn =>
            {
                groupHelper.RequestGroupInfoByName(gn);
            }, groupNames);
        }
        public void RequestGroupInfo(string[] groupIds)
        {
            executionContext.Run(gi =>
            {
                groupHelper.RequestGroupInfo(gi);
            }, groupIds);
        }
        public void RequestUserInfo(IEnumerable<string> userIds)
        {
            executionContext.Run(ui =>
            {
                usersHelper.RequestUserInfo(ui);
            }, userIds);
        }
        public void RequestUserList(Dictionary<UserField, string> searchFilter, int start, int count, UserField sort, SortDirection dir)
        {
            executionContext.Run<object>(_ =>
            {
                usersHelper.RequestUserList(searchFilter, start, count, sort, dir);
            }, null);
        }
        public void ResetPresence()
        {
            executionContext.Run<object>(_ =>
            {
                usersHelper.ResetPresenceAsync();
            }, null);
        }
        public void SavePreferences(ICollection<Node> dock, ICollection<GroupInvitation> invitations, IDictionary<string, string> customPreferences)
        {
            executionContext.Run<object>(_ =>
            {
                preferencesHelper.SavePreferencesAsync(dock, invitations, customPreferences);
            }, null);
        }
        public void SearchHistory(HistorySearchOptions options, string searchId)
        {
            executionContext.Run<object>(_ =>
            {
                groupHelper.SearchHistory(options, searchId);
            }, null);
        }
        public void SendMessage(string chatId, string message, MessageType messageType, string requestId)
        {
            executionContext.Run<object>(_ =>
            {
                messagingHelper.SendMessage(chatId, message, messageType, requestId);
            }, null);
        }
        public void SendMessageByName(string chatName, ChatType chatType, string message, MessageType messageType, string requestId)
        {
            executionContext.Run<object>(_ =>
            {
                messagingHelper.SendMessageByName(chatName, chatType, message, messageType, requestId);
            }, null);
        }
        public void SendMessageWithMessageParts(string chatId, IEnumerable<IMessagePart> messageParts, MessageType messageType, string requestId)
        {
            executionContext.Run<object>(_ =>
            {
                messagingHelper.SendMessageWithMessageParts(chatId, messageParts, messageType, requestId);
            }, null);
        }
        public void SendStoryByName(string chatName, ChatType chatType, string content, string subject, MessageType messageType, string requestId)
        {
            executionContext.Run<object>(_ =>
            {
                messagingHelper.SendStoryByName(chatName, chatType, content, subject, messageType, requestId);
            }, null);
        }
        public void SendStory(string chatId, string content, string subject, MessageType messageType, string requestId)
        {
            executionContext.Run<object>(_ =>
            {
                messagingHelper.SendStory(chatId, content, subject, messageType, requestId);
            }, null);
        }
        public void SendStoryWithMessageParts(string chatId, IEnumerable<IMessagePart> messageParts, string subject, MessageType messageType, string requestId)
        {
            executionContext.Run<object>(_ =>
            {
                messagingHelper.SendStoryWithMessageParts(chatId, messageParts, subject, messageType, requestId);
            }, null);
        }
        /// <summary>
        /// SetActive failures are only logged; no ChatEvent is raised for them. Exception types
        /// other than these two are not caught.
        /// </summary>
        public void SetActive(bool isMachineActive)
        {
            executionContext.Run<object>(_ =>
            {
                try
                {
                    newConnector.SetActive(isMachineActive);
                }
                catch (InvalidOperationException ioe)
                {
                    Logger.Error("Could not set machine state as {0}, see exception for details.", ioe, isMachineActive ? "active" : "inactive");
                }
                catch (NotSupportedException nse)
                {
                    Logger.Error("Could not set machine state as {0}, as the operation is not supported.", nse, isMachineActive ? "active" : "inactive");
                }
            }, null);
        }
        public void SetPresence(PresenceStateDescriptionPair presence)
        {
            executionContext.Run(p =>
            {
                usersHelper.SetPresence(p);
            }, presence);
        }
        public void SetPresenceMessage(PresenceStateDescriptionPair presence)
        {
            executionContext.Run(p =>
            {
                usersHelper.SetPresenceMessage(p);
            }, presence);
        }
        public void SetPresenceNote(string presenceNote)
        {
            executionContext.Run(pn =>
            {
                usersHelper.SetPresenceNote(pn);
            }, presenceNote);
        }
        public void SubscribeUser(IEnumerable<string> userIds)
        {
            executionContext.Run(ui =>
            {
                usersHelper.SubscribeUser(ui);
            }, userIds);
        }
        /// <summary>
        /// Run returns the helper's task, which is awaited here. UploadFilesAsync below returns its
        /// task without awaiting it, so both give callers a task to await.
        /// </summary>
        public async Task<FileDownloadResponse> DownloadFileAsync(string chatId, string fileId)
        {
            return await executionContext.Run<object, Task<FileDownloadResponse>>(_ =>
            {
                return messagingHelper.DownloadFileAsync(chatId, fileId);
            }, null);
        }

        public Task UploadFilesAsync(IBatchFileUploadRequest batchRequest)
        {
            return executionContext.Run(br =>
            {
                return messagingHelper.UploadFilesAsync(br);
            }, batchRequest);
        }
        /// <summary>
        /// Without the group chat modality this returns 0. The unformatted length is used here,
        /// while capabilities report the formatted one.
        /// </summary>
        public int GetStoryMaxLength()
        {
            // Reads the connector's own SupportedModalities rather than the set passed to the
            // constructor, which the log on capabilities use.
            return newConnector.SupportedModalities.HasFlag(SupportedModalities.GroupChat) ? newConnector.GetMaxStoryLength(NextGenChatType.Group).MaxUnformattedLength : 0;
        }
        /// <summary>
        /// Without the messaging modality the limit is taken from the Group chat type instead of
        /// Private, so this never falls back to 0 the way the story limit does.
        /// </summary>
        public int GetMessageMaxLength()
        {
            // Uses the same source of modalities as GetStoryMaxLength, so both limits can differ
            // from the ones reported in the log on capabilities.
            return newConnector.SupportedModalities.HasFlag(SupportedModalities.InstantMessaging) ? newConnector.GetMaxMessageLength(NextGenChatType.Private).MaxUnformattedLength : newConnector.GetMaxMessageLength(NextGenChatType.Group).MaxUnformattedLength;
        }
        // Utiliy methods for get/subcribing to user and groups on log on.
        private void JoinDockGroups(IEnumerable<Node> nodes)
        {
            AssertionHelper.NotNull(nodes, nameof(nodes));

            // ToList materialises the ids once, so the emptiness check, the count in the log line
            // and the loop all reuse one list.
            var groupsList = Flatten(nodes).OfType<GroupNode>()
                .Select(groupNode => groupNode.Id.ToLowerInvariant())
                .Distinct()
                .ToList();

            if(!groupsList.Any())
            {
                Logger.Verbose("Skipping auto-subscribing to groups as there are no groups in the dock.");
                return;
            }

            Logger.Verbose("Auto-subscribing to '{0}' groups from the flattened dock structure.", groupsList.Count);

            foreach(string groupId in groupsList)
            {
                JoinGroup(groupId);
            }
        }
        /// <summary>
        /// Users get the same lower-casing and Distinct as groups, but here the query stays
        /// deferred. Any, Count and whatever enumerates it after SubscribeUser each walk the
        /// flattened dock again.
        /// </summary>
        private void SubscribeDockUsers(IEnumerable<Node> nodes)
        {
            AssertionHelper.NotNull(nodes, nameof(nodes));

            var usersList = Flatten(nodes).OfType<UserNode>()
                .Select(userNode => userNode.Id.ToLowerInvariant())
                .Distinct();

            if(!usersList.Any())
            {
                Logger.Verbose("Skipping auto-subscribing to contacts as there are no contacts in the dock.");
                return;
            }

            Logger.Verbose("Auto-subscribing to '{0}' contacts from the flattened dock structure.", usersList.Count());

            SubscribeUser(usersList);
        }
        /// <summary>
        /// Walks the tree depth-first and lists each DynamicInternalNode before its descendants.
        /// Example: folder F holding group G and user U, followed by top-level user V, yields F, G,
        /// U, V. Other node types yield only themselves.
        /// </summary>
        private IEnumerable<Node> Flatten(IEnumerable<Node> nodes)
        {
            return nodes.SelectMany(node =>
            {
                var inner = node as DynamicInternalNode;

                if(inner != null)
                {
                    return inner.ToEnumerable().Concat(Flatten(inner.Children));
                }

                return node.ToEnumerable();
            });
        }
        // Utility methods for clients to subscribe to next generation events.
        private void RegisterEventHandlers()
        {
            // All four helpers share OnEventAdded, so every event they raise is re-raised through
            // this connector's ChatEventAdded.
            groupHelper.ChatEventAdded += OnEventAdded;
            messagingHelper.ChatEventAdded += OnEventAdded;
            preferencesHelper.ChatEventAdded += OnEventAdded;
            usersHelper.ChatEventAdded += OnEventAdded;

            // Connector events are detached separately from helper events, so Dispose can remove
            // them at different points of teardown.
            newConnector.Disconnected += OnDisconnected;
            newConnector.ActiveEndpointChanged += OnActiveEndpointChanged;
        }
        private void UnregisterConnectorEventHandlers()
        {
            newConnector.Disconnected -= OnDisconnected;
            newConnector.ActiveEndpointChanged -= OnActiveEndpointChanged;
        }
        private void UnregisterHelperEventHandlers()
        {
            groupHelper.ChatEventAdded -= OnEventAdded;
            messagingHelper.ChatEventAdded -= OnEventAdded;
            preferencesHelper.ChatEventAdded -= OnEventAdded;
            usersHelper.ChatEventAdded -= OnEventAdded;
        }
        /// <summary>
        /// Every outgoing event in this class passes through here, either directly or via AddEvent,
        /// with this connector as the sender.
        /// </summary>
        private void AddImmediateEvent(ChatEvent chatEvent)
        {
            ChatEventAdded.SafeRaise(this, new ChatEventEventArgs<ChatEvent>(chatEvent));
        }
        /// <summary>
        /// The Disconnected error is raised before the flag is cleared. After this, Dispose no
        /// longer resets presence unless a later log on completes.
        /// </summary>
        private void OnDisconnected(object sender, DisconnectedEventArgs disconnectedEventArgs)
        {
            AddImmediateEvent(new ErrorEvent(ErrorType.Disconnected, ErrorCode.Unspecified));
            isConnected = false;
        }
        /// <summary>
        /// Forwards the helper's event unchanged, except that the sender becomes this connector
        /// instead of the helper.
        /// </summary>
        private void OnEventAdded(object sender, ChatEventEventArgs<ChatEvent> chatEventEventArgs)
        {
            AddEvent(chatEventEventArgs.ChatEvent);
        }
        private void OnActiveEndpointChanged(object sender, ActiveEndpointChangedEventArgs args)
        {
            // Active and Candidate (standby) both count as active. An event is raised only when the state
            // crosses between the active and inactive groups. For example, Active to Standby
            // raises nothing, while Standby to an inactive state raises the event with false.
            var previousIsActive = args.PreviousState == EndpointState.Active
                                   || args.PreviousState == EndpointState.Candidate;
            var endpointIsActive = args.State == EndpointState.Active || args.State == EndpointState.Candidate;

            if (previousIsActive != endpointIsActive)
            {
                AddEvent(new ActiveEndpointChangedEvent(endpointIsActive));
            }
        }
    }
}
