using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.FrontEnd.UserServices.Concierge
{
    /// <summary>
    /// Implementation of an async operation which handles the receipt of a persistent connection.
    /// </summary>
    internal sealed class HandleConnectionAsyncOperation : AbstractAsyncOperation<Object>
    {
        /// <summary>
        /// Persistent connection which has been received by the front-desk concierge.
        /// </summary>
        private readonly IPersistentConnection persistentConnection;

        /// <summary>
        /// IEnumerable over the registered second line concierges which will be used to handle incoming log on requests.
        /// </summary>
        private readonly IEnumerable<ISecondLineConcierge> secondLineConcierges;

        /// <summary>
        /// Object to lock around processing flag access on.
        /// </summary>
        private readonly Object processingLock = new Object();

        /// <summary>
        /// Flag indicating whether or not the connection is processing a request.
        /// </summary>
        private Boolean isProcessingRequest;


        /// <summary>
        /// Creates a new HandleConnectionAsyncOperation instance with the specified parameters.
        /// </summary>
        /// <param name="persistentConnection">Persistent connection which has been received by the front-desk
        /// concierge.</param>
        /// <param name="secondLineConcierges">IEnumerable over the registered second line concierges which will be used
        /// to handle incoming log on requests.</param>
        public HandleConnectionAsyncOperation(IPersistentConnection persistentConnection,
            IEnumerable<ISecondLineConcierge> secondLineConcierges)
        {
            // Sanity check the given parameters:
            AssertionHelper.NotNull(persistentConnection, "persistentConnection");
            // The connection and concierge list are held until the operation completes, after
            // which OnComplete detaches the event handlers so this object is no longer reached
            // from the connection.
            AssertionHelper.NotNull(secondLineConcierges, "secondLineConcierges");

            this.persistentConnection = persistentConnection;
            this.secondLineConcierges = secondLineConcierges;
        }


        /// <summary>
        /// <see cref="AbstractAsyncOperation.OnComplete"/>
        /// </summary>
        protected override void OnComplete()
        {
            // Ensure that the base class is notified:
            base.OnComplete();

            // Remove the event handler from the connection:
            persistentConnection.RequestReceived -= OnRequestReceived;
            // Both handlers must be removed on every completion path, success, failure or cancel,
            // or a later request or disconnect would reach an operation that has already finished.
            persistentConnection.Disconnected -= OnDisconnected;
        }

        /// <summary>
        /// <see cref="AbstractAsyncOperation.DoProcess"/>
        /// </summary>
        protected override void DoProcess()
        {
            // Handlers are attached before Open so that no request or disconnect raised during or
            // right after opening is missed.
            Logger.Verbose("Beginning processing of front-desk concierge operation for connection '{0}' by " +
                "opening the connection.", persistentConnection);

            // Add the event handler to the connection to be notified about incoming requests:
            persistentConnection.RequestReceived += OnRequestReceived;

            // Add the event handler to the connection to be notified about disconnections so that we know when to bail out:
            persistentConnection.Disconnected += OnDisconnected;

            // Attempt to open the persistent connection:
            try
            {
                // Only InvalidOperationException is turned into a failed completion; any other
                // exception from Open escapes DoProcess to whatever runs it.
                persistentConnection.Open();
            }
            catch (InvalidOperationException e)
            {
                // The connection could not be opened successfully. completing with an exception:
                CompleteWithException(new InvalidOperationException(
                    "Failed to process incoming connection as the connection could not be opened. See the inner " +
                    "exception for details.", e));
            }
        }


        /// <summary>
        /// Handles reception of requests from the persistent connection.
        /// </summary>
        /// <param name="sender">Object which is sending the event.</param>
        /// <param name="requestReceivedEventArgs">EventArgs object providing information about the event.</param>
        private async void OnRequestReceived(object sender, RequestReceivedEventArgs requestReceivedEventArgs)
        {
            // Get the request which was received:
            IClientRequest request = requestReceivedEventArgs.Request;

            // Log the fact that we have received a request for verbose logging purposes:
            Logger.Verbose(
                "Beginning handling notification of newly received request '{0}' by declaring handling of request " +
                "as completed.", request, persistentConnection);

            // Notify the system that we have received the request and are in the process of connecting via it:
            requestReceivedEventArgs.CompletionHandle.SetAsCompleted();

            // Check if we're already processing a request:
            lock (processingLock)
            {
                // If we're already processing a request, just ignore this new request:
                if (isProcessingRequest)
                {
                    // Log the fact that we are ignoring the request for verbose logging:
                    Logger.Verbose(
                        "Ignoring newly received request '{0}' from persistent connection '{1}' as a request is " +
                        "already being processed.", request, persistentConnection);
                    // Requests arriving while one is in progress are dropped, not queued, though
                    // their completion handle has already been set, so the sender sees them as
                    // accepted.
                    return;
                }

                // Set the flag to indicate that we're processing a request if we get to here:
                isProcessingRequest = true;
            }

            // Log the receipt if the request for verbose logging:
            Logger.Verbose(
                "Handling newly received log on request '{0}' from persistent connection '{1}' by selecting an " +
                "available second line concierge from a total of '{2}' available.", request, persistentConnection,
                secondLineConcierges.Count());

            // Iterate over all the second line concierges and check if one of them can handle this request:
            ISecondLineConcierge secondLineConcierge =
                secondLineConcierges.FirstOrDefault(concierge => concierge.CanHandle(request));
            // With no matching concierge the flag is left set, which is harmless because the
            // operation completes with an exception and stops listening.
            if (secondLineConcierge == null)
            {
                // There are no available concierges to handle the request:
                CompleteWithException(new ConciergeProtocolException(
                    String.Format("No concierge is available to process the request '{0}'.", request)));
                return;
            }

            // We have successfully selected a concierge. Allow it to handle the request and continue processing the
            // connection as necessary:
            try
            {
                // Log the process beginning for verbose logging:
                Logger.Verbose(
                    "Processing request '{0}' from persistent connection '{1}' through selected second line concierge " +
                    "'{2}'.", request, persistentConnection, secondLineConcierge);

                // Handle the request and wait for it to complete:
                if (await secondLineConcierge.HandleRequestAsync(persistentConnection, request))
                {
                    // If we successfully processed the client request then complete this operation:
                    Logger.Verbose(
                        "Completing front-desk concierge process for connection '{0}' as the request '{1}' was " +
                        "successfully processed through selected second line concierge '{2}'.", persistentConnection,
                        request, secondLineConcierge);
                    // A null result is enough here, since the operation type is Object and only
                    // completion matters to the buffer.
                    CompleteWithResult(null);
                }
                else
                {
                    // If we failed to process the given request then re-enable ourselves to wait for future requests:
                    Logger.Verbose(
                        "Handling failure of second-line concierge process for connection '{0}' to process request " +
                        "'{1}' by re-enabling front desk concierge to listen for future requests.",
                        persistentConnection, request);
                    // Clearing the flag under the lock pairs with the check above, so a request
                    // arriving at the same moment is either rejected or runs alone.
                    lock (processingLock)
                    {
                        // After this the connection stays open and the next request is handled as
                        // if it were the first.
                        isProcessingRequest = false;
                    }
                }
            }
            catch (ArgumentException e)
            {
                // We were unable to handle the received request. Throw an internal concierge exception:
                CompleteWithException(new ConciergeProtocolException(String.Format(
                    "Failed to handle incoming connection as an request '{0}' received from the device could not be " +
                    "handled. See the inner exception for details.", request), e));
            }
            catch (ObjectDisposedException e)
            {
                // One of our objects has been disposed. Log this fact and cancel our operation:
                Logger.Verbose("Cancelling front-desk concierge process for connection '{0}' as an underlying " +
                    "object has been disposed. See the exception for details.", e, persistentConnection);
                // Disposal is treated as cancellation rather than failure, so it ends the
                // operation without reporting an error.
                Cancel();
            }
            catch (OperationCanceledException)
            {
                // Operation cancelled. If we're not already canceled then end the operation due to cancellation:
                if (!Promise.IsCompleted)
                {
                    // A disconnect may already have cancelled the operation, which is why
                    // completion is checked before cancelling again.
                    Logger.Verbose(
                        "Cancelling front-desk concierge process for connection '{0}' as an underlying operation " +
                        "was cancelled.", persistentConnection);
                    // This handler is async void, so every exception must be settled here;
                    // anything escaping would be raised on the synchronization context instead of
                    // reaching the operation's promise.
                    Cancel();
                }
            }
            catch (Exception e)
            {
                // Any other exception is propogated up to the caller as it is unexpected. The soaker will handle this
                // exception so we don't need to worry about it:
                CompleteWithException(e);
            }
        }

        /// <summary>
        /// Handles the disconnection of the persistent connection.
        /// </summary>
        /// <param name="sender">Object which is sending the event.</param>
        /// <param name="eventArgs">EventArgs object providing information about the event.</param>
        private void OnDisconnected(Object sender, EventArgs eventArgs)
        {
            // If the operation has not yet completed then we need to cancel it as we won't want to wait
            // for it to complete as the device has disconnected from us:
            if (!Promise.IsCompleted)
            {
                // After completion the handlers have been removed, but a disconnect raised
                // concurrently with completion can still arrive, and the check keeps it from
                // cancelling a finished operation.
                Logger.Verbose(
                    "Handling disconnection of connection '{0}' during concierge process by cancelling the " +
                    "front-desk concierge operation.", persistentConnection);
                // Cancelling completes the operation, which runs OnComplete and unhooks both
                // handlers from the connection.
                Cancel();
            }
        }
    }
}
