/*
 * Removes a contact from the unified contacts store through Exchange, as a timeoutable operation
 * with no result value. DoProcess initializes the Exchange services, sends the remove request, and
 * completes with null as soon as that request returns; unlike adding, it waits for no confirming
 * event. Known Exchange, disposal and state failures are wrapped and reported through
 * CompleteWithException.
 */
using System;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Infrastructure.Exchange;
using CaldaVex.Core.Infrastructure.Exchange.Runtime;

namespace CaldaVex.Core.Ucma.Contacts
{
    internal sealed class RemoveContactFromImListAsyncOperation : AbstractTimeoutableAsyncOperation<object>
    {
        private readonly IExchangeServicesCoordinator exchangeServicesCoordinator;
        private readonly string contactId;

        /// <summary>
        /// Passed to the base class; a removal still pending after 30 seconds times out.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        public RemoveContactFromImListAsyncOperation(IExchangeServicesCoordinator exchangeServicesCoordinator, string contactId) : base(Timeout)
        {
            AssertionHelper.NotNull(exchangeServicesCoordinator, "exchangeServicesCoordinator");
            AssertionHelper.NotNullOrEmpty(contactId, "contactId");

            this.exchangeServicesCoordinator = exchangeServicesCoordinator;
            this.contactId = contactId;
        }

        protected override async void DoProcess()
        {
            try
            {
                Logger.Verbose("Starting operation to remove contact with ID '{0}' by initializing the Exchange services", this.contactId);

                // Initialization has to finish first, since the remove request is only sent once
                // this await returns without throwing.
                await this.exchangeServicesCoordinator.InitializeAsync();

                Logger.Verbose("Continuing operation to remove contact with ID '{0}' after successfully initializing the Exchange services by requesting to remove the contact from the unified contacts store in Exchange", this.contactId);

                await this.exchangeServicesCoordinator.RemoveContactFromImListAsync(this.contactId);

                Logger.Info("Successfully removed contact with ID '{0}' from the unified contacts store.", this.contactId);
                this.CompleteWithResult(null);
            }
            catch (ExchangeServicesProvisionException exchangeServicesProvisionException)
            {
                // Provisioning failures and Exchange request failures are both reported as
                // RemoteContactServicesException, with the original kept as the inner exception.
                this.CompleteWithException(new RemoteContactServicesException("Failed to remove contact with ID '" + this.contactId + "' as an error was encountered when resolving Exchange provisioning information, see the inner exception for details.", exchangeServicesProvisionException));
            }
            catch (ExchangeRequestException exchangeRequestException)
            {
                this.CompleteWithException(new RemoteContactServicesException("Failed to remove contact with ID '" + this.contactId + "' as an error was encountered when communicating with Exchange, see the inner exception for details.", exchangeRequestException));
            }
            catch (ObjectDisposedException objectDisposedException)
            {
                // ObjectDisposedException derives from InvalidOperationException, so this clause
                // must come first for disposal to get its own message.
                this.CompleteWithException(new InvalidOperationException("Failed to remove contact with ID '" + this.contactId + "' as the Exchange services have been disposed.", objectDisposedException));
            }
            catch (InvalidOperationException invalidOperationException)
            {
                // Any other InvalidOperationException is rewrapped as the same type, with the
                // contact ID in the message.
                this.CompleteWithException(new InvalidOperationException("Failed to remove contact with ID '" + this.contactId + "' as the Exchange services are not in a valid state, see the inner exception for details.", invalidOperationException));
            }
        }
    }
}
