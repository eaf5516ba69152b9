/*
 * Tracks the life cycle of one user-services session as a state machine wrapped around a
 * connector, and drives the connector's log on, log off and active flag from it. LogOn and LogOff
 * move the machine synchronously and then hand off to async void workers. Each worker awaits the
 * event context sent with a transition before it takes its next step. A count of persistent
 * observers, changed by the register and unregister methods, decides whether a finished log on
 * goes ahead or ends in Disconnected, and when the connector is declared active. Connector
 * disconnections and log-on failures both go through HandlingDisconnection to Disconnected.
 */
using System;
using System.Security.Claims;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    internal sealed class SessionStateModel : ISessionStateModel
    {
        /// <summary>
        /// One transition table is built once and shared by all instances, and every machine
        /// created from it starts in Initial.
        /// </summary>
        private static readonly StateMachineFactory<UserServicesSessionState> StateMachineFactory;

        private readonly StateMachine<UserServicesSessionState> stateMachine;

        private readonly IConnector connector;

        /// <summary>
        /// Number of registered persistent observers. It cannot go below zero because
        /// UnregisterPersistentObserver throws at zero. DoLogOn reads it again after each await.
        /// </summary>
        private int persistentObserverCount;

        /// <summary>
        /// LoggingOn can only be reached from Initial, and nothing here leads back to Initial, so
        /// an instance logs on at most once. Disconnected leads only to Disposed, and Disposed can
        /// be reached from each state listed here.
        /// </summary>
        static SessionStateModel()
        {
            StateMachineFactory = new StateMachineFactory<UserServicesSessionState>(UserServicesSessionState.Initial);

            StateMachineFactory.When(UserServicesSessionState.Initial)
                .CanTransition(UserServicesSessionState.LoggingOn)
                .CanTransition(UserServicesSessionState.Disposed);

            StateMachineFactory.When(UserServicesSessionState.LoggingOn)
                .CanTransition(UserServicesSessionState.ProfileLoading)
                .CanTransition(UserServicesSessionState.Disconnected)
                .CanTransition(UserServicesSessionState.HandlingDisconnection)
                .CanTransition(UserServicesSessionState.Disposed);

            StateMachineFactory.When(UserServicesSessionState.ProfileLoading)
                .CanTransition(UserServicesSessionState.LoggedOn)
                .CanTransition(UserServicesSessionState.Disconnected)
                .CanTransition(UserServicesSessionState.HandlingDisconnection)
                .CanTransition(UserServicesSessionState.Disposed);

            StateMachineFactory.When(UserServicesSessionState.LoggedOn)
                .CanTransition(UserServicesSessionState.LoggingOff)
                .CanTransition(UserServicesSessionState.Disconnected)
                .CanTransition(UserServicesSessionState.HandlingDisconnection)
                .CanTransition(UserServicesSessionState.Disposed);

            StateMachineFactory.When(UserServicesSessionState.LoggingOff)
                .CanTransition(UserServicesSessionState.Disconnected)
                .CanTransition(UserServicesSessionState.HandlingDisconnection)
                .CanTransition(UserServicesSessionState.Disposed);

            StateMachineFactory.When(UserServicesSessionState.HandlingDisconnection)
                .CanTransition(UserServicesSessionState.Disconnected)
                .CanTransition(UserServicesSessionState.Disposed);

            StateMachineFactory.When(UserServicesSessionState.Disconnected)
                .CanTransition(UserServicesSessionState.Disposed);
        }

        public SessionStateModel(
            string sessionId,
            IConnector connector,
            SupportedModalities supportedModalities)
        {
            AssertionHelper.NotNullOrEmpty(sessionId, nameof(sessionId));
            AssertionHelper.NotNull(connector, nameof(connector));

            SessionId = sessionId;
            this.connector = connector;

            SupportedModalities = supportedModalities;

            stateMachine = StateMachineFactory.CreateStateMachine();

            // Both subscriptions are removed in Dispose. A connector disconnect enters the same
            // unexpected-disconnection path that log-on failures use.
            this.connector.Disconnected += OnDisconnected;

            stateMachine.StateChanged += OnStateChanged;
        }

        /// <summary>
        /// OnStateChanged raises this event again with the state machine's own event args, but with
        /// this model as the sender.
        /// </summary>
        public event EventHandler<StateChangedEventArgs<UserServicesSessionState>> StateChanged;

        /// <summary>
        /// Set only in DoLogOn, and only when the connector log on finishes while at least one
        /// persistent observer is registered. Until then it stays null.
        /// </summary>
        public string LocalUserId { get; private set; }

        public string SessionId { get; }

        public UserServicesSessionState State => stateMachine.State;

        public SupportedModalities SupportedModalities { get; }

        public void Dispose()
        {
            // The state machine drives disposal. If the move to Disposed is refused, the handlers
            // stay attached and the connector is not disposed. Otherwise the model detaches its
            // handlers first and then disposes the connector.
            if (!stateMachine.Transition(UserServicesSessionState.Disposed))
            {
                return;
            }

            stateMachine.StateChanged -= OnStateChanged;

            connector.Disconnected -= OnDisconnected;

            connector.Dispose();
        }

        public void LogOff()
        {
            // This check comes before the transition, so a disposed session throws
            // ObjectDisposedException rather than InvalidOperationException.
            AssertNotDisposed($"log off session '{SessionId}'");

            // The context travels with the LoggingOff transition, and DoLogOff waits for it to
            // complete before it calls the connector.
            var loggingOffEventContext = new AsynchronousableEventContext("logging off");
            
            if (!stateMachine.Transition(UserServicesSessionState.LoggingOff, null, loggingOffEventContext))
            {
                // If the transition is refused because the session is already handling a
                // disconnection or is disconnected, the refusal is only logged. Any other refusal,
                // for example from Initial, LoggingOn or ProfileLoading, throws.
                if (State == UserServicesSessionState.Disconnected ||
                    State == UserServicesSessionState.HandlingDisconnection)
                {
                    Logger.Verbose(
                        "Ignoring failure to initiate log off for session '{0}' as the session state is '{1}'.",
                        SessionId,
                        State);

                    return;
                }

                throw new InvalidOperationException(
                    $"Cannot log off session '{SessionId}' as the session state is '{State}'.");
            }

            // LogOff returns while DoLogOff is still waiting, because DoLogOff is not awaited.
            DoLogOff(loggingOffEventContext);
        }

        public void LogOn(ClaimsIdentity claimsIdentity, PresenceState? presenceState)
        {
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));
            // The presence check runs before the disposed check, so a presence state given without
            // instant messaging is rejected even on a disposed session.
            AssertValidInitialPresenceState(presenceState);
            AssertNotDisposed($"log on session '{SessionId}'");

            // Only Initial can move to LoggingOn, so a second LogOn on the same instance throws
            // here.
            if (!stateMachine.Transition(UserServicesSessionState.LoggingOn))
            {
                throw new InvalidOperationException(
                    $"Cannot log on session '{SessionId}' as the session state is '{State}'.");
            }
            
            // DoLogOn is not awaited. Its progress can only be seen through State and
            // StateChanged.
            DoLogOn(claimsIdentity, presenceState);
        }

        public void RegisterPersistentObserver()
        {
            AssertNotDisposed("register a new persistent observer");
            
            int previousPersistentObserverCount = persistentObserverCount;

            // The count goes up even when the session is not logged on. This lets observers
            // registered during log on keep DoLogOn going at its checks.
            int newPersistentObserverCount = ++persistentObserverCount;

            if (State != UserServicesSessionState.LoggedOn)
            {
                Logger.Verbose(
                    "Handling registration of new persistent observer for session '{0}' by taking no action as the session state is '{1}'. There are now '{2}' persistent observers.",
                    SessionId,
                    State,
                    newPersistentObserverCount);

                return;
            }

            // Only the step from 0 to 1 while LoggedOn makes the connector active. Registering a
            // second observer (1 to 2) does nothing.
            if (persistentObserverCount != 1)
            {
                Logger.Verbose(
                    "Handling registration of new persistent observer for session '{0}' by taking no action as the persistent observer count has changed from '{1}' to '{2}'.",
                    SessionId,
                    previousPersistentObserverCount,
                    newPersistentObserverCount);

                return;
            }

            Logger.Verbose(
                "Handling registration of new persistent observer for session '{0}' by declaring the session as active as the persistent observer count has changed from '{1}' to '{2}'.",
                SessionId,
                previousPersistentObserverCount,
                newPersistentObserverCount);

            SetActive(true);
        }

        public void UnregisterPersistentObserver()
        {
            AssertNotDisposed("unregister a persistent observer");

            // An unregister with no matching register throws instead of letting the count go
            // negative.
            if (persistentObserverCount == 0)
            {
                throw new InvalidOperationException(
                    $"Cannot unregister a persistent observer for session '{SessionId}' as there are no registered persistent observers.");
            }

            int previousPersistentObserverCount = persistentObserverCount;

            int newPersistentObserverCount = --persistentObserverCount;

            // Only the step from 1 to 0 while LoggedOn makes the connector inactive. If the count
            // reaches zero during log on, DoLogOn ends the session as Disconnected at its next
            // check instead.
            if (persistentObserverCount != 0)
            {
                Logger.Verbose(
                    "Handling unregistration of persistent observer for session '{0}' by taking no action as the persistent observer count has changed from '{1}' to '{2}'.",
                    SessionId,
                    previousPersistentObserverCount,
                    newPersistentObserverCount);

                return;
            }

            if (State != UserServicesSessionState.LoggedOn)
            {
                Logger.Verbose(
                    "Handling unregistration of persistent observer for session '{0}' by taking no action as the persistent observer count has changed from '{1}' to '{2}' but the session state is '{3}'.",
                    SessionId,
                    previousPersistentObserverCount,
                    newPersistentObserverCount,
                    State);

                return;
            }

            Logger.Verbose(
                "Handling unregistration of persistent observer for session '{0}' by declaring the session as inactive as the persistent observer count has changed from '{1}' to '{2}'.",
                SessionId,
                previousPersistentObserverCount,
                newPersistentObserverCount);

            SetActive(false);
        }

        /// <summary>
        /// Moves from LoggingOn to ProfileLoading to LoggedOn. It checks the observer count again
        /// after each await, because register and unregister calls can change it in between. A zero
        /// count at any check ends the session in Disconnected.
        /// </summary>
        private async void DoLogOn(ClaimsIdentity claimsIdentity, PresenceState? presenceState)
        {
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));
            AssertValidInitialPresenceState(presenceState);

            try
            {
                var logOnResult = await connector.LogOnAsync(claimsIdentity, presenceState);

                // If no observers are left once the connector has logged on, the session goes
                // straight from LoggingOn to Disconnected and LocalUserId stays unset.
                if (persistentObserverCount == 0)
                {
                    Logger.Verbose(
                        "Handling completion of log on of underlying connector by declaring session '{0}' as disconnected as there are no active persistent observers.",
                        SessionId);

                    stateMachine.Transition(UserServicesSessionState.Disconnected);

                    return;
                }

                Logger.Verbose(
                    "Handling completion of log on of underlying connector with user ID '{0}' by initiating profile load for session '{1}' as there are still '{2}' persistent observers.",
                    logOnResult.LocalUserId,
                    SessionId,
                    persistentObserverCount);

                LocalUserId = logOnResult.LocalUserId;

                var profileLoadingEventContext = new AsynchronousableEventContext("logging on");

                // The bundle is the payload of the ProfileLoading transition. It carries both the
                // context to wait on and the metadata the connector returned.
                var sessionLogOnMetadataBundle = new SessionLogOnMetadataBundle(profileLoadingEventContext, logOnResult.Metadata);

                // The transition is refused if the state moved on during the await, for example to
                // HandlingDisconnection after a connector disconnect. The log on is then dropped
                // with only a log entry.
                if (!stateMachine.Transition(UserServicesSessionState.ProfileLoading, null, sessionLogOnMetadataBundle))
                {
                    Logger.Verbose(
                        "Abandoning log on for session '{0}' as the session state is '{1}'.",
                        SessionId,
                        State);

                    return;
                }

                // Profile loading is finished when this context completes. The observer count is
                // read again only after that.
                await profileLoadingEventContext.WaitForCompletionAsync();

                if (persistentObserverCount == 0)
                {
                    Logger.Verbose(
                        "Handling completion of profile load by declaring session '{0}' as disconnected as there are no active persistent observers.",
                        SessionId);

                    stateMachine.Transition(UserServicesSessionState.Disconnected);

                    return;
                }

                Logger.Verbose(
                    "Handling completion of profile load by declaring session '{0}' as logged on as there are still '{1}' persistent observers.",
                    SessionId,
                    persistentObserverCount);

                var loggedOnEventContext = new AsynchronousableEventContext("logged on");
                
                // Refused for the same reason as the ProfileLoading step if a disconnect or
                // disposal happened during profile loading.
                if (!stateMachine.Transition(UserServicesSessionState.LoggedOn, null, loggedOnEventContext))
                {
                    Logger.Verbose(
                        "Abandoning declaring session '{0}' as logged on as the session state is '{1}'.",
                        SessionId,
                        State);

                    return;
                }

                await loggedOnEventContext.WaitForCompletionAsync();

                // If every observer unregistered while the LoggedOn context was pending, the
                // session ends as Disconnected rather than staying logged on with no observer.
                if (persistentObserverCount != 0)
                {
                    Logger.Verbose(
                        "Handling completion of processing log on for session '{0}' by taking no action as there are still '{1}' persistent observers.",
                        SessionId,
                        persistentObserverCount);

                    return;
                }

                Logger.Verbose(
                    "Handling completion of processing log on for session '{0}' by declaring session as disconnected as there are no active persistent observers.",
                    SessionId);
                
                stateMachine.Transition(UserServicesSessionState.Disconnected);
            }
            catch (InvalidOperationException exception)
            {
                // Each of these five exception types, thrown anywhere in the try block, is logged
                // and turned into an unexpected disconnection. The catch blocks differ only in the
                // type they catch.
                Logger.Error(
                    "Failed to log on session '{0}'. See the exception for details. The failure will be handled as an unexpected disconnection.",
                    exception,
                    SessionId);

                HandleUnexpectedDisconnection(exception);
            }
            catch (NotSupportedException exception)
            {
                Logger.Error(
                    "Failed to log on session '{0}'. See the exception for details. The failure will be handled as an unexpected disconnection.",
                    exception,
                    SessionId);

                HandleUnexpectedDisconnection(exception);
            }
            catch (AuthenticationException exception)
            {
                Logger.Error(
                    "Failed to log on session '{0}'. See the exception for details. The failure will be handled as an unexpected disconnection.",
                    exception,
                    SessionId);
                
                HandleUnexpectedDisconnection(exception);
            }
            catch (ConnectionException exception)
            {
                Logger.Error(
                    "Failed to log on session '{0}'. See the exception for details. The failure will be handled as an unexpected disconnection.",
                    exception,
                    SessionId);

                HandleUnexpectedDisconnection(exception);
            }
            catch (TimeoutException exception)
            {
                Logger.Error(
                    "Failed to log on session '{0}'. See the exception for details. The failure will be handled as an unexpected disconnection.",
                    exception,
                    SessionId);

                HandleUnexpectedDisconnection(exception);
            }
        }

        private async void DoLogOff(AsynchronousableEventContext loggingOffEventContext)
        {
            AssertionHelper.NotNull(loggingOffEventContext, nameof(loggingOffEventContext));

            // The connector is not touched until the context sent with the LoggingOff transition
            // completes.
            await loggingOffEventContext.WaitForCompletionAsync();

            // A disconnection or disposal during the wait has already moved the state away from
            // LoggingOff. In that case the connector log off is skipped.
            if (State != UserServicesSessionState.LoggingOff)
            {
                Logger.Verbose(
                    "Handling completion of logging off pre-requisites for session '{0}' by taking no action as the session state is '{1}'.",
                    SessionId,
                    State);

                return;
            }

            Logger.Verbose(
                "Handling completion of logging off pre-requisites for session '{0}' by logging off the underlying connector.",
                SessionId);

            try
            {
                await connector.LogOffAsync();

                Logger.Verbose(
                    "Handling completion of logging off of underlying connector by declaring session '{0}' as disconnected.",
                    SessionId);

                // A successful connector log off moves the session from LoggingOff to Disconnected
                // with no payload.
                stateMachine.Transition(UserServicesSessionState.Disconnected);
            }
            catch (Exception exception) when (exception is InvalidOperationException || exception is ConnectionException || exception is TimeoutException)
            {
                Logger.Error(
                    "Failed to log off session '{0}'. See exception for details. The session will be declared disconnected",
                    exception,
                    SessionId);

                // A failed log off still ends in Disconnected, but the exception is passed as the
                // payload of the transition.
                stateMachine.Transition(UserServicesSessionState.Disconnected, null, exception);
            }
        }

        private void SetActive(bool isActive)
        {
            // Only sessions that support instant messaging report activity to the connector. Other
            // sessions just log and return.
            if (!SupportedModalities.HasFlag(SupportedModalities.InstantMessaging))
            {
                Logger.Verbose(
                    "Skipping declaring session '{0}' as {1} on the underlying connector as the supported modalities are '{2}'.",
                    SessionId,
                    isActive ? "active" : "inactive",
                    SupportedModalities);

                return;
            }

            Logger.Verbose(
                "Declaring session '{0}' as {1} on the underlying connector as the supported modalities are '{2}'.",
                SessionId,
                isActive ? "active" : "inactive",
                SupportedModalities);

            try
            {
                connector.SetActive(isActive);

                Logger.Verbose(
                    "Handling completion of declaration of session '{0}' as {1} on the underlying connector by taking no action.",
                    SessionId,
                    isActive ? "active" : "inactive");
            }
            catch (ObjectDisposedException exception)
            {
                // These three failure types are logged and not rethrown, so they do not reach the
                // caller of the register or unregister method.
                Logger.Error(
                    "Failed to set session '{0}' as {1} on the underlying connector. See the exception for details.",
                    exception,
                    SessionId,
                    isActive ? "active" : "inactive");
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error(
                    "Failed to set session '{0}' as {1} on the underlying connector. See the exception for details.",
                    exception,
                    SessionId,
                    isActive ? "active" : "inactive");
            }
            catch (NotSupportedException exception)
            {
                Logger.Error(
                    "Failed to set session '{0}' as {1} on the underlying connector. See the exception for details.",
                    exception,
                    SessionId,
                    isActive ? "active" : "inactive");
            }
        }

        /// <summary>
        /// Callers do not wait for this method. It enters HandlingDisconnection with the exception,
        /// which is null for a disconnect reported by the connector, waits for the event context,
        /// and then moves to Disconnected.
        /// </summary>
        private async void HandleUnexpectedDisconnection(Exception exception)
        {
            var eventContext = new AsynchronousableEventContext("handling disconnection");

            var handlingDisconnectionMetadata = new HandlingDisconnectionMetadata(eventContext, exception);

            // Refused from states that have no route to HandlingDisconnection, such as Initial,
            // Disconnected or Disposed. A report arriving in those states is only logged.
            if (!stateMachine.Transition(UserServicesSessionState.HandlingDisconnection, null, handlingDisconnectionMetadata))
            {
                Logger.Verbose(
                    "Abandoning handling unexpected disconnection of the underlying connector for session '{0}' as the session state is '{1}'.",
                    SessionId,
                    State);

                return;
            }

            await eventContext.WaitForCompletionAsync();

            Logger.Verbose(
                "Handling completion of processing of unexpected disconnection for session '{0}' by declaring session as disconnected.",
                SessionId);

            stateMachine.Transition(UserServicesSessionState.Disconnected);
        }

        private void OnDisconnected(object sender, DisconnectedEventArgs disconnectedEventArgs)
        {
            Logger.Verbose(
                "Handling disconnection of underlying connector for session '{0}' due to '{1}' by beginning processing of unexpected disconnection.",
                SessionId,
                disconnectedEventArgs.DisconnectionReason);

            // No exception exists for a disconnect reported by the connector, so the metadata
            // carries null.
            HandleUnexpectedDisconnection(null);
        }

        private void OnStateChanged(object sender, StateChangedEventArgs<UserServicesSessionState> stateChangedEventArgs)
        {
            Logger.Verbose(
                "Session state for session '{0}' has changed from '{1}' to '{2}'.",
                SessionId,
                stateChangedEventArgs.PreviousState,
                stateChangedEventArgs.NewState);

            StateChanged.SafeRaise(this, stateChangedEventArgs);
        }

        private void AssertNotDisposed(string description)
        {
            AssertionHelper.NotNull(description, nameof(description));

            // Disposed is the only state that fails this check.
            if (State != UserServicesSessionState.Disposed)
            {
                return;
            }

            throw new ObjectDisposedException(
                nameof(SessionStateModel),
                $"Cannot {description} as this instance has been disposed.");
        }

        private void AssertValidInitialPresenceState(PresenceState? presenceState)
        {
            // A null presence state always passes. A value is allowed only when instant messaging
            // is among the supported modalities.
            if (presenceState.HasValue &&
                !SupportedModalities.HasFlag(SupportedModalities.InstantMessaging))
            {
                throw new ArgumentException(
                    $"Cannot log on with initial presence state '{presenceState}' as instant messaging is not enabled.",
                    nameof(presenceState));
            }
        }
    }
}
