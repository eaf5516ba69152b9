/*
 * Publishes the local user's presence through the local endpoint's presence services by handing
 * each write to the base class's queue helpers. Each public operation first asserts that its
 * operation type is allowed. It then builds either an asynchronous operation or a set of presence
 * categories for the queue. The publication policy decides what is written: user state, machine
 * state or aggregate state categories. When the local endpoint is established, existing aggregated
 * state is deleted if aggregate publication is enabled.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// Implements a local presence manager.
    /// </summary>
    internal sealed class LocalPresenceManager
        : BaseLocalPresenceManager
    {
        /// <summary>
        /// Initialize an instance of <see cref="LocalPresenceManager"/>.
        /// </summary>
        /// <param name="supportedModalities">The modalities supported by a user.</param>
        /// <param name="asyncOperationBuffer">The asynchronous operation buffer to use for asynchronous operations.</param>
        /// <param name="clientDeviceType">The client device type.</param>
        /// <param name="localEndpointResolver">The local endpoint resolver dependency.</param>
        /// <param name="localPresenceCategoryObserver">The local presence category observer.</param>
        /// <param name="presencePublicationPolicy">The presence publication policy to adhere to.</param>
        /// <param name="presenceCategoryGenerator">The presence category generator.</param>
        public LocalPresenceManager(
            SupportedModalities supportedModalities,
            ISimpleAsyncOperationBuffer asyncOperationBuffer,
            ClientDeviceType clientDeviceType,
            IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver,
            ILocalPresenceCategoryObserver localPresenceCategoryObserver,
            IPresencePublicationPolicy presencePublicationPolicy,
            IPresenceCategoryGenerator presenceCategoryGenerator)
            : base(supportedModalities,
                   asyncOperationBuffer,
                   clientDeviceType,
                   localEndpointResolver,
                   localPresenceCategoryObserver,
                   presencePublicationPolicy,
                   presenceCategoryGenerator)
        {
        }

        /// <summary>
        /// Reset the local presence state to its service defaults.
        /// </summary>
        public override Task ResetPresenceAsync()
        {
            // The assertion runs before any policy check, so it applies even when the policy ends
            // up publishing nothing.
            AssertValidPresenceOperation(PresenceOperationType.ResetPresenceState, "reset presence state");

            // User-state reset takes precedence: when PublishUserState is set the method returns
            // here, so aggregate state categories are not published even if PublishAggregateState
            // is also set.
            if (PresencePublicationPolicy.PublishUserState)
            {
                Logger.Verbose("Processing reset of presence state by queuing reset of user state according to publication grammar due to policy '{0}'.", PresencePublicationPolicy);

                // The reset call is wrapped as an operation for the base class's queue instead of
                // being called directly; FromFunction<object> requires a result, so the lambda
                // returns null, which nothing here reads.
                return QueueAndSafelyExecutePresencePublicationOperation(AsyncOperationFactory.FromFunction<object>(async () =>
                {
                    Logger.Verbose("Processing queued action to reset presence state.");

                    // LocalEndpointResolver.Dependency is read when the queued action runs, not
                    // when it is queued.
                    await LocalEndpointResolver.Dependency
                                               .PresenceServices
                                               .ResetUserStateAsync();
                    return null;
                }), "reset presence");
            }

            // Deregistering aggregate state
            if (PresencePublicationPolicy.PublishAggregateState)
            {
                // The false argument is passed along with the device type; per the log message
                // below, these are offline aggregate state categories.
                var aggregateStateCategories = PresenceCategoryGenerator.GetAggregateStatePublicationCategories(false, ClientDeviceType);

                Logger.Verbose("Processing reset of aggregate presence state by queuing publishing of '{0}' offline aggregate state presence categories due to policy '{1}': '{2}'.",
                               aggregateStateCategories.Count(), PresencePublicationPolicy, string.Join(", ", aggregateStateCategories));
                return QueueAndSafelyExecutePresenceCategoryPublication(aggregateStateCategories, "reset presence state");
            }

            // Neither user nor aggregate state publication is enabled, so there is nothing to
            // reset and the method finishes at once with a completed task.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Set the local machine presence state.
        /// </summary>
        /// <param name="machineState">The machine state.</param>
        /// <remarks>
        /// Note that this operation will fail if the local user did not sign in using a machine account, which
        /// means that the <see cref="ClientDeviceType"/> must be <see cref="ClientDeviceType"/>.<see cref="CaldaVex.Core.Collaboration.Connectors.ClientDeviceType.MachineAccount"/>.
        /// </remarks>
        public override Task SetMachineStateAsync(PresenceState machineState)
        {
            // The state argument is validated before the operation assertion, so an invalid
            // machine state is reported before an operation that is not allowed.
            UcmaAssertionHelper.ValidMachinePresenceState(machineState, nameof(machineState));
            AssertValidPresenceOperation(PresenceOperationType.SetMachineState, "set machine state");

            Logger.Verbose("Processing setting of machine state to '{0}' by queuing publication using publication grammar.", machineState);

            return QueueAndSafelyExecutePresencePublicationOperation(AsyncOperationFactory.FromFunction<object>(async () =>
            {
                Logger.Verbose("Processing queued action to set machine state to '{0}' using publication grammar.", machineState);

                // Machine state is written as endpoint state: the model state is converted to the
                // wrapped enum and passed as an int, with no activity and with the client device
                // type converted to its wrapped form.
                await LocalEndpointResolver.Dependency
                                           .PresenceServices
                                           .UpdatePresenceStateAsync(WrappedPresenceStateType.EndpointState,
                                                                     (int)ModelToWrappedTypeConverter.ToWrappedPresenceState(machineState),
                                                                     null,
                                                                     ModelToWrappedTypeConverter.ToWrappedDeviceType(ClientDeviceType));
                return null;
            }), "set machine state");
        }

        /// <summary>
        /// Set the local user presence state.
        /// </summary>
        /// <param name="userState">The user state.</param>
        public override Task SetUserStateAsync(PresenceState userState)
        {
            // As in SetMachineStateAsync, argument validation comes before the operation
            // assertion.
            UcmaAssertionHelper.ValidUserPresenceState(userState, nameof(userState));

            AssertValidPresenceOperation(PresenceOperationType.SetUserState, "set user state");

            Logger.Verbose("Processing setting of user state to '{0}' by queuing publication using publication grammar.", userState);

            return QueueAndSafelyExecutePresencePublicationOperation(AsyncOperationFactory.FromFunction<object>(async () =>
            {
                Logger.Verbose("Processing queued action to set user state to '{0}' using publication grammar.", userState);

                // Unlike machine state, user state is published with the UserState type and
                // without a device type; the activity is an explicitly typed null.
                await LocalEndpointResolver.Dependency
                                           .PresenceServices
                                           .UpdatePresenceStateAsync(WrappedPresenceStateType.UserState,
                                                                     (int)ModelToWrappedTypeConverter.ToWrappedPresenceState(userState),
                                                                     (IWrappedPresenceActivity)null);
                return null;
            }), "set user state");
        }

        /// <summary>
        /// Publishes the initial presence state of the local user.
        /// </summary>
        protected override async void PublishInitialPresence()
        {
            // Only machine state is published initially, and only when the policy asks for it;
            // otherwise the method does nothing.
            if (PresencePublicationPolicy.PublishMachineState)
            {
                // Because this method is async void, no caller can await it or observe its
                // failures, so the expected exception types are logged here; any other exception
                // type is not caught.
                try
                {
                    Logger.Verbose("Processing publishing of initial presence by setting available machine state according to policy '{0}'.", PresencePublicationPolicy);

                    // Goes through the public setter, so the state validation, operation assertion
                    // and queuing in SetMachineStateAsync all apply.
                    await SetMachineStateAsync(PresenceState.Available);
                }
                catch (InvalidOperationException iopex)
                {
                    Logger.Error("Failed to publish initial machine state as the operation was invalid. See the inner exception for details.", iopex);
                }
                catch (NotSupportedException nsex)
                {
                    Logger.Error("Failed to publish initial machine state as the operation was not supported. See the inner exception for details.", nsex);
                }
                catch (PresencePublishSubscribeException psex)
                {
                    Logger.Error("Failed to publish initial machine state. See the inner exception for details.", psex);
                }
            }
        }

        /// <summary>
        /// Handle local endpoint establishment.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="eventArgs">The event args.</param>
        protected override async void OnLocalEndpointEstablished(object sender, EventArgs eventArgs)
        {
            // The base handler runs before the early return below, so it runs whatever the
            // aggregate state policy is.
            base.OnLocalEndpointEstablished(sender, eventArgs);

            if (!PresencePublicationPolicy.PublishAggregateState)
            {
                Logger.Verbose("Skipping deleting aggregate state categories on endpoint establishment as aggregate state publication is disabled according to policy policy '{0}'.", PresencePublicationPolicy);
                return;
            }

            Logger.Verbose("Handling endpoint establishment by publishing initial presence by generating aggregate state categories according to policy '{0}'.", PresencePublicationPolicy);

            // Per the queue label below, these categories delete existing aggregated state once
            // the endpoint is up.
            var expiredCategories = PresenceCategoryGenerator.GetAggregateStateDeletionCategories();

            // This handler is also async void, so failures of the two caught types are logged
            // rather than rethrown; unlike PublishInitialPresence, NotSupportedException is not
            // caught here.
            try
            {
                Logger.Verbose("Performing publishing of initial presence by queuing publishing of '{0}' presence categories: '{1}'.", expiredCategories.Count, string.Join(", ", expiredCategories));
                await QueueAndSafelyExecutePresenceCategoryPublication(expiredCategories, "delete existing aggregated state");
            }
            catch (InvalidOperationException iopex)
            {
                Logger.Error("Failed to publish expired presence categories to delete existing aggregated state. See the inner exception for details.", iopex);
            }
            catch (PresencePublishSubscribeException psex)
            {
                Logger.Error("Failed to publish expired presence categories to delete existing aggregated state. See the inner exception for details.", psex);
            }
        }
    }
}
