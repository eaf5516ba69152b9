/*
 * Adds and removes instant messaging contacts for the caller. Each public call checks its
 * arguments, refuses to run once disposed, and normalizes the contact ID as a private chat ID
 * before any operation is created. The add or remove operation is then built around the Exchange
 * services coordinator and awaited through the buffer, so the caller's task completes only when
 * the buffered operation does. Timeout and cancellation failures are rethrown with the normalized
 * ID in their message.
 */
using System;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Exchange.Runtime;

namespace CaldaVex.Core.Ucma.Contacts
{
    /// <summary>
    /// Each add or remove is normalized, then run as a timed operation through the shared operation
    /// buffer.
    /// </summary>
    internal sealed class RemoteContactServices : IRemoteContactServices
    {
        /// <summary>
        /// Dispose does not touch these injected dependencies; it only sets the flag below.
        /// </summary>
        private readonly IExchangeServicesCoordinator exchangeServicesCoordinator;
        private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;
        private readonly DisposalFlag disposalFlag = new DisposalFlag("remote contact services");

        public RemoteContactServices(IExchangeServicesCoordinator exchangeServicesCoordinator, ISimpleAsyncOperationBuffer asyncOperationBuffer)
        {
            AssertionHelper.NotNull(exchangeServicesCoordinator, "exchangeServicesCoordinator");
            AssertionHelper.NotNull(asyncOperationBuffer, "asyncOperationBuffer");

            this.exchangeServicesCoordinator = exchangeServicesCoordinator;
            this.asyncOperationBuffer = asyncOperationBuffer;
        }

        /// <summary>
        /// Disposal only blocks later calls; operations already awaiting in the buffer are not
        /// stopped by it.
        /// </summary>
        public void Dispose()
        {
            this.disposalFlag.TrySet();
        }

        public async Task AddContactAsync(string contactId, string displayName, IEventReceivalProvider<string> addContactEventReceivalProvider)
        {
            AssertionHelper.NotNullOrEmpty(contactId, "contactId");
            AssertionHelper.NotNull(addContactEventReceivalProvider, "addContactEventReceivalProvider");

            this.AssertNotDisposed("add contact");

            // The ID is normalized before the operation is built, so the event matching in the add
            // operation compares against the normalized form.
            string normalizedContactId = ChatIdHelper.NormalizeAndValidate(contactId, ChatType.Private);

            try
            {
                var asyncOperation = new AddNewImContactToGroupAsyncOperation(this.exchangeServicesCoordinator, normalizedContactId, displayName, addContactEventReceivalProvider);
                // Awaiting here brings the operation's failure into this method, which is why the
                // catch blocks below can see its timeouts and cancellations.
                await this.asyncOperationBuffer.EnqueueAsync(asyncOperation);
            }
            catch (TimeoutException timeoutException)
            {
                // Timeouts are rewrapped with the normalized contact ID, while other failures from
                // the operation pass through unchanged.
                throw new TimeoutException("Could not add contact with ID '" + normalizedContactId + "' as the operation has timed out. See the inner exception for details", timeoutException);
            }
            catch (TaskCanceledException taskCanceledException)
            {
                // TaskCanceledException derives from OperationCanceledException, so callers
                // catching the base type still see this, now with the normalized ID in the
                // message.
                throw new OperationCanceledException("Could not add contact with ID '" + normalizedContactId + "' as the operation was canceled. See the inner exception for details.", taskCanceledException);
            }
        }

        public async Task RemoveContactAsync(string contactId)
        {
            AssertionHelper.NotNullOrEmpty(contactId, "contactId");

            this.AssertNotDisposed("remove contact");

            // Normalization sits outside the try, so a validation failure reaches the caller
            // unwrapped and no operation is enqueued.
            string normalizedContactId = ChatIdHelper.NormalizeAndValidate(contactId, ChatType.Private);

            try
            {
                var asyncOperation = new RemoveContactFromImListAsyncOperation(this.exchangeServicesCoordinator, normalizedContactId);
                await this.asyncOperationBuffer.EnqueueAsync(asyncOperation);
            }
            catch (TimeoutException timeoutException)
            {
                throw new TimeoutException("Could not remove contact with ID '" + normalizedContactId + "' as the operation has timed out. See the inner exception for details.", timeoutException);
            }
            catch (TaskCanceledException taskCanceledException)
            {
                throw new OperationCanceledException("Could not remove contact with ID '" + normalizedContactId + "' as the operation was cancelled. See the inner exception for details.", taskCanceledException);
            }
        }

        /// <summary>
        /// Shared by both public methods; the description fills the message, so "remove contact"
        /// gives "Could not remove contact as the remote contact services have been disposed."
        /// </summary>
        private void AssertNotDisposed(string description)
        {
            this.disposalFlag.AssertNotDisposed("Could not " + description + " as the remote contact services have been disposed.");
        }
    }
}
