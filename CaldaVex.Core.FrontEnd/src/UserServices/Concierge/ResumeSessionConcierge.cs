using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.FrontEnd.UserServices.Connection.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using CaldaVex.Core.FrontEnd.UserServices.Session;
using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.UserServices.Concierge
{
    /// <summary>
    /// Second-line concierge which handles resuming sessions.
    /// </summary>
    public sealed class ResumeSessionConcierge : ISecondLineConcierge
    {
        /// <summary>
        /// Session manager to be used to manage sessions.
        /// </summary>
        private readonly IUserServicesSessionsManager sessionManager;

        /// <summary>
        /// Validator to be used to validate resume session requests.
        /// </summary>
        private readonly IClientRequestValidator clientRequestValidator;


        /// <summary>
        /// Creates a new ResumeSessionConcierge instance with the specified parameters.
        /// </summary>
        /// <param name="sessionManager">Session manager to be used to manage sessions.</param>
        /// <param name="clientRequestValidator">Validator to be used to validate resume session requests.</param>
        public ResumeSessionConcierge(IUserServicesSessionsManager sessionManager,
            IClientRequestValidator clientRequestValidator)
        {
            // Sanity check the given parameters:
            AssertionHelper.NotNull(sessionManager, "sessionManager");
            AssertionHelper.NotNull(clientRequestValidator, "clientRequestValidator");

            // Both dependencies are shared by every resume request this concierge handles, so they
            // are kept for its whole lifetime and never replaced.
            this.sessionManager = sessionManager;
            this.clientRequestValidator = clientRequestValidator;
        }


        /// <summary>
        /// <see cref="ISecondLineConcierge.CanHandle"/>
        /// </summary>
        public bool CanHandle(IClientRequest clientRequest)
        {
            // Sanity check the given parameter:
            AssertionHelper.NotNull(clientRequest, "clientRequest");

            // Selection is by runtime type alone, so any subclass of ResumeSessionRequest is also
            // accepted here and will go through the same validation and reactivation.
            return clientRequest is ResumeSessionRequest;
        }

        /// <summary>
        /// <see cref="ISecondLineConcierge.HandleRequestAsync"/>
        /// </summary>
        public async Task<Boolean> HandleRequestAsync(IPersistentConnection connection, IClientRequest clientRequest)
        {
            // Sanity check the given parameters:
            AssertionHelper.NotNull(connection, "connection");
            AssertionHelper.NotNull(clientRequest, "clientRequest");

            // Try to convert the request object to the correct type for us to handle:
            ResumeSessionRequest resumeSessionRequest = clientRequest as ResumeSessionRequest;
            // The caller is expected to have asked CanHandle first, so reaching this branch means
            // the concierge was chosen for a request it never claimed.
            if (resumeSessionRequest == null)
            {
                // This is the wrong request type to handle. Throw an exception as this should never happen (as long as
                // the HandlesRequest method was called before this):
                throw new ArgumentException(
                    String.Format("Cannot handle unknown mobile client request '{0}'.", clientRequest));
            }

            // Assert that the request is valid:
            try
            {
                // Validate the received request:
                ValidityAssertionHelper.AssertDataValid(clientRequestValidator, clientRequest,
                    "client request validation");
            }
            catch (ValidationException<ClientRequestValidationErrorCode> e)
            {
                // The log on request is invalid. Log the problem and throw an ArgumentException as the request is beyond
                // our handling capabilities:
                Logger.Error(
                    "Failed to validate the log on request. See the inner exception for details.", e);
                // Throwing ArgumentException here lets the connection operation turn a bad request
                // into a protocol failure that ends the connection, instead of a retry; the
                // validation exception is only logged, not attached.
                throw new ArgumentException(String.Format("Cannot handle client request '{0}'.", clientRequest));
            }

            // Attempt to get the ID for the session which should be resumed:
            String sessionId = resumeSessionRequest.SessionId;

            // Log the beginning of processing for verbose purposes:
            Logger.Verbose(
                "Handling receipt of a resume session request for session '{0}' from connection '{1}' by reactivating " +
                "session.", sessionId, connection);

            // Attempt to reactivate the session:
            Boolean reactivated = sessionManager.ReactivateSession(sessionId,
                resumeSessionRequest.RevertDelta, resumeSessionRequest.SubscriptionUpdate,
                resumeSessionRequest.SynchronizationId, connection);
            // True means the session now owns the connection, so the caller stops listening; false
            // means the device was told and may send another request on the same connection.
            if (reactivated)
            {
                // The session was successfully reactivated:
                Logger.Verbose(
                    "Completing concierge operation for connection '{0}' as the session '{1}' has been successfully " +
                    "resumed.", connection, sessionId);
                // Returning true completes the front desk operation, which unhooks its handlers
                // from the connection.
                return true;
            }
            else
            {
                // The session is invalid. Log this fact and send an error to the device:
                Logger.Info(
                    "Could not process request to resume session '{0}' as the session does not exist. Sending " +
                    "invalid session response.", sessionId);

                // Only serialization failures are wrapped here; any other send failure, including
                // cancellation or disposal, passes through unchanged for the caller to classify.
                try
                {
                    // Create the invalid session response:
                    InvalidSessionResponse invalidSessionResponse = new InvalidSessionResponse();

                    // Send the response to the device. If the sending fails with an exception the exception just bubbles
                    // up to the caller:
                    await connection.SendAsync(invalidSessionResponse);

                    // If we get to here then the resume failed but the error has been reported back to the device:
                    Logger.Verbose(
                        "Handling successful sending of invalid session response for session '{0}' by keeping the " +
                        "concierge open.", sessionId);
                    // False tells the caller to clear its busy flag and accept the next request on
                    // this connection.
                    return false;
                }
                catch (SerializationException e)
                {
                    // Invalid session response could not be sent as there was a serialization error. Throw a protocol
                    // exception. This exception bubbles up through the concierge:
                    throw new ConciergeProtocolException(
                        "Invalid session response could not be sent via the persistent connection as a serialization " +
                        "error occured. See the inner exception for details.", e);
                }
            }
        }
    }
}
