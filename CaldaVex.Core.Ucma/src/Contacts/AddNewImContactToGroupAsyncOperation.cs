/*
 * Adds an IM contact to the unified contacts store through Exchange, and finishes only when two
 * things have both happened: the Exchange add request has returned, and an event with the same
 * contact ID has come from the event provider. DoProcess subscribes to that provider, initializes
 * the Exchange services, then sends the add request. The request's continuation and the event
 * handler each set their own flag and call TryComplete, so whichever arrives second completes the
 * operation. Known Exchange failures are wrapped and reported through CompleteWithException.
 */
using System;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Exchange;
using CaldaVex.Core.Infrastructure.Exchange.Runtime;

namespace CaldaVex.Core.Ucma.Contacts
{
    internal sealed class AddNewImContactToGroupAsyncOperation : AbstractTimeoutableAsyncOperation<object>
    {
        private readonly IExchangeServicesCoordinator exchangeServicesCoordinator;
        private readonly string contactId;
        private readonly string displayName;
        private readonly IEventReceivalProvider<string> addContactEventReceivalProvider;

        /// <summary>
        /// Passed to the base class; if both conditions are not met within 30 seconds, the
        /// operation times out and OnTimeout runs.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Set by the event handler, which can run on a different thread from the DoProcess
        /// continuation that reads it in TryComplete, hence volatile.
        /// </summary>
        private volatile bool contactAddedEventReceived;
        private volatile bool operationCompleted;

        public AddNewImContactToGroupAsyncOperation(IExchangeServicesCoordinator exchangeServicesCoordinator, string contactId, string displayName, IEventReceivalProvider<string> addContactEventReceivalProvider)
            : base(Timeout)
        {
            AssertionHelper.NotNull(exchangeServicesCoordinator, "exchangeServicesCoordinator");
            AssertionHelper.NotNullOrEmpty(contactId, "contactId");
            AssertionHelper.NotNull(displayName, "displayName");
            AssertionHelper.NotNull(addContactEventReceivalProvider, "addContactEventReceivalProvider");

            this.exchangeServicesCoordinator = exchangeServicesCoordinator;
            this.contactId = contactId;
            // A display name made only of whitespace, such as "  " (trimmed length 0), leaves the
            // field null, and null is what is then logged and passed to
            // AddNewImContactToGroupAsync.
            if (displayName.Trim().Length > 0)
            {
                this.displayName = displayName;
            }
            this.addContactEventReceivalProvider = addContactEventReceivalProvider;
        }

        protected override async void DoProcess()
        {
            // Subscribing before the Exchange calls means an added event that arrives before the
            // add request returns still sets its flag instead of being missed.
            this.addContactEventReceivalProvider.EventReceived += this.OnEventReceived;

            try
            {
                Logger.Verbose("Starting operation to add contact with ID '{0}' and display name '{1}' by initializing the Exchange services", contactId, this.displayName);

                await this.exchangeServicesCoordinator.InitializeAsync();

                Logger.Verbose("Continuing operation to add contact with ID '{0}' and display name '{1}' after success initialization of the Exchange services by requesting to add the contact to the unified contacts store", contactId, this.displayName);

                await this.exchangeServicesCoordinator.AddNewImContactToGroupAsync(contactId, this.displayName);

                Logger.Verbose("Handling completion of request to add contact with ID '{0}' to the unified contacts store by attempting to complete the operation to add the contact.", contactId);

                this.operationCompleted = true;
                this.TryComplete();
            }
            catch (ExchangeServicesProvisionException exchangeServicesProvisionException)
            {
                this.CompleteWithException(new RemoteContactServicesException("Failed to add contact with ID '" + contactId + "' as an error was encountered when resolving Exchange provisioning information, see the inner exception for details.", exchangeServicesProvisionException));
            }
            catch (ExchangeRequestException exchangeRequestException)
            {
                this.CompleteWithException(new RemoteContactServicesException("Failed to add contact with ID '" + contactId + "' as an error was encountered when communicating with Exchange, see the inner exception for details.", exchangeRequestException));
            }
            catch (ObjectDisposedException objectDisposedException)
            {
                this.CompleteWithException(new InvalidOperationException("Failed to add contact with ID '" + contactId + "' as the Exchange services have been disposed.", objectDisposedException));
            }
            catch (InvalidOperationException invalidOperationException)
            {
                this.CompleteWithException(new InvalidOperationException("Failed to add contact with ID '" + contactId + "' as the Exchange services are not in a valid state, see the inner exception for details.", invalidOperationException));
            }
        }

        /// <summary>
        /// Removes the handler once the operation finishes, whether with a result or an exception;
        /// OnTimeout does the same for the timeout path.
        /// </summary>
        protected override void OnComplete()
        {
            base.OnComplete();

            this.addContactEventReceivalProvider.EventReceived -= this.OnEventReceived;
        }

        protected override void OnTimeout()
        {
            base.OnTimeout();

            this.addContactEventReceivalProvider.EventReceived -= this.OnEventReceived;
        }

        private void OnEventReceived(object sender, ConsumableEventArgs<string> consumableEventArgs)
        {
            // Only an event whose data equals this contact ID exactly (ordinal, case-sensitive)
            // counts; events for other contacts are ignored and not marked consumed.
            if (consumableEventArgs.EventData.Equals(this.contactId, StringComparison.Ordinal))
            {
                Logger.Verbose("Handling contact added event for contact with ID '{0}' by consuming the event and trying to complete operation to add the contact.", this.contactId);

                consumableEventArgs.Consumed = true;
                this.contactAddedEventReceived = true;

                this.TryComplete();
            }
        }

        /// <summary>
        /// Succeeds only when both flags are set; it is called from both the request path and the
        /// event path, so the earlier call just logs and returns and the later one completes with a
        /// null result.
        /// </summary>
        private void TryComplete()
        {
            if (!this.operationCompleted)
            {
                Logger.Verbose("Ignoring attempt to complete operation to add contact with ID '{0}' to the unified contacts store as the operation to add the contact has not yet completed.", this.contactId);
                return;
            }

            if (!this.contactAddedEventReceived)
            {
                Logger.Verbose("Ignoring attempt to complete operation to add contact with ID '{0}' to the unified contacts store as the contact added event has not yet been received.", this.contactId);
                return;
            }

            Logger.Info("Successfully added contact with ID '{0}' to the unified contacts store.", contactId);
            this.CompleteWithResult(null);
        }
    }
}
