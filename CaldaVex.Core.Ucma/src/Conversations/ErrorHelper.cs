using System.Diagnostics.CodeAnalysis;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.Conversations
{
    /// <summary>
    /// Provides helper methods to convert error responses to reasons
    /// and descriptions.
    /// </summary>
    /// <remarks>
    /// This would typically be in the Collaboration namespace, but it helps
    /// other subsystems (particularly the Collaboration namespace) to provide
    /// these two helper methods centrally to provide a consistent representations of
    /// error messages.
    /// </remarks>
    internal static class ErrorHelper
    {
        /// <summary>
        /// Converts a SIP error <paramref name="responseCode"/> (received underneath
        /// the current automation session) to a failure reason
        /// to send the user in relation to a message send error.
        /// </summary>
        /// <param name="sipResponseData">The response data to translate to a failure reason.</param>
        /// <returns>The failure reason to send in the send message error event.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "There's no simple way to split this up - it's simple enough though.")]
        public static MessageSendFailureReason GetMessageSendFailureReason(WrappedSipResponseData sipResponseData, WrappedDiagnosticHeader diagnosticHeader)
        {
            // A non-null response with code None is treated like a null one and falls through to
            // the media type check below, since UCMA may not expose the SIP code for every
            // failure.
            if (sipResponseData != null && sipResponseData.ResponseCode != WrappedSipErrorCode.Unknown)
            {
                // The groupings here must stay in step with the two description methods below, so
                // a reason and its text describe the same cause.
                switch (sipResponseData.ResponseCode)
                {
                    case WrappedSipErrorCode.TemporarilyUnavailable:
                    case WrappedSipErrorCode.NotAcceptable:
                    case WrappedSipErrorCode.BusyHere:
                    case WrappedSipErrorCode.BusyEverywhere:
                        return MessageSendFailureReason.DestinationUnavailable;
                    case WrappedSipErrorCode.BadRequest:
                    case WrappedSipErrorCode.NotFound:
                    case WrappedSipErrorCode.Gone:
                    case WrappedSipErrorCode.DoesNotExist:
                        return MessageSendFailureReason.DestinationDoesNotExist;
                    case WrappedSipErrorCode.Unauthorized:
                    case WrappedSipErrorCode.Forbidden:
                        return MessageSendFailureReason.NotAuthorized;
                    // CallDoesNotExist is grouped with Decline rather than with the "does not
                    // exist" codes, so callers see it as a refusal by the recipient.
                    case WrappedSipErrorCode.CallDoesNotExist:
                    case WrappedSipErrorCode.Decline:
                        return MessageSendFailureReason.Declined;
                    // TimedOut has its own reason here, but the description methods have no
                    // matching case and give it the generic default text.
                    case WrappedSipErrorCode.TimedOut:
                        return MessageSendFailureReason.TimedOut;
                    default:
                        return MessageSendFailureReason.Unknown;
                }
            }

            // Reached only when no usable SIP code is present, so the diagnostic header or the
            // response text is the only remaining signal.
            if (IsUnsupportedMediaTypeResponse(sipResponseData, diagnosticHeader))
            {
                return MessageSendFailureReason.DestinationUnavailable;
            }

            // Also the result when both arguments are null.
            return MessageSendFailureReason.Unknown;
        }

        /// <summary>
        /// Converts a SIP error <paramref name="responseCode"/> (received underneath the
        /// current automation session) to a description as to the cause of a message send
        /// error.
        /// </summary>
        /// <param name="sipResponseData">The response data to translate to a description.</param>
        /// <param name="diagnosticHeader">Diagnostic information about the reason. This information may
        /// sometimes be available when UCMA does not expose the underlying SIP error code.</param>
        /// <returns>The error description as to why the message could not be sent.</returns>
        public static string GetMessageSendErrorDescription(WrappedSipResponseData sipResponseData, WrappedDiagnosticHeader diagnosticHeader)
        {
            // Same branching as GetMessageSendFailureReason; keep the case groups aligned so the
            // text matches the reason sent to the user.
            if (sipResponseData != null && sipResponseData.ResponseCode != WrappedSipErrorCode.Unknown)
            {
                switch (sipResponseData.ResponseCode)
                {
                    case WrappedSipErrorCode.TemporarilyUnavailable:
                    case WrappedSipErrorCode.NotAcceptable:
                    case WrappedSipErrorCode.BusyHere:
                    case WrappedSipErrorCode.BusyEverywhere:
                        return string.Format("Could not send message because the remote target is unavailable (SIP error code '{0}').", sipResponseData.ResponseCode);
                    case WrappedSipErrorCode.BadRequest:
                    case WrappedSipErrorCode.NotFound:
                    case WrappedSipErrorCode.Gone:
                    case WrappedSipErrorCode.DoesNotExist:
                        return string.Format("Could not send message because the remote target does not exist (SIP error code '{0}').", sipResponseData.ResponseCode);
                    case WrappedSipErrorCode.Unauthorized:
                    case WrappedSipErrorCode.Forbidden:
                        return string.Format("Could not send message because of a permissions conflict (SIP error code '{0}').", sipResponseData.ResponseCode);
                    case WrappedSipErrorCode.CallDoesNotExist:
                    case WrappedSipErrorCode.Decline:
                        return string.Format("Could not send message because the remote target declined the message (SIP error code '{0}').", sipResponseData.ResponseCode);
                    default:
                        // TimedOut and any unlisted code land here; the response code is still
                        // included so the log shows which one it was.
                        return string.Format("Could not send message because a failure response was received (SIP error code '{0}'). See the inner exception for details.", sipResponseData.ResponseCode);
                }
            }

            // When the response is recognised only by its text, the diagnostic error code constant
            // is reported in place of a SIP code, so the text reads the same for both ways of
            // detecting it.
            if (IsUnsupportedMediaTypeResponse(sipResponseData, diagnosticHeader))
            {
                return string.Format("Could not send message because the remote target is unavailable (SIP error code '{0}').", UnsupportedMediaTypesErrorCode);
            }

            // No code and no recognised media type response, so there is no SIP code to quote.
            return "Could not send message because a failure response was received. See the inner exception for details.";
        }

        /// <summary>
        /// Converts a SIP error <paramref name="responseCode"/> (received underneath the
        /// current automation session) to a description as to the cause of an establish
        /// operation error.
        /// </summary>
        /// <param name="sipResponseData">The response data to translate to a description.</param>
        /// <param name="diagnosticHeader">Diagnostic information about the reason. This information may
        /// sometimes be available when UCMA does not expose the underlying SIP error code.</param>
        /// <returns>The error description as to why the operation could not be sent.</returns>
        /// <remarks>Usually preceding a message send as in an IM.</remarks>
        public static string GetEstablishErrorDescription(WrappedSipResponseData sipResponseData, WrappedDiagnosticHeader diagnosticHeader)
        {
            // Mirrors GetMessageSendErrorDescription with establish-call wording; the same
            // fall-through applies when the code is None.
            if (sipResponseData != null && sipResponseData.ResponseCode != WrappedSipErrorCode.Unknown)
            {
                switch (sipResponseData.ResponseCode)
                {
                    case WrappedSipErrorCode.TemporarilyUnavailable:
                    case WrappedSipErrorCode.NotAcceptable:
                    case WrappedSipErrorCode.BusyHere:
                    case WrappedSipErrorCode.BusyEverywhere:
                        return 
                            string.Format("Could not establish call to send message because the remote user is unavailable (SIP error code '{0}').", sipResponseData.ResponseCode);
                    case WrappedSipErrorCode.BadRequest:
                    case WrappedSipErrorCode.NotFound:
                    case WrappedSipErrorCode.Gone:
                    case WrappedSipErrorCode.DoesNotExist:
                        return
                            string.Format("Could not establish call to send message because the remote user does not exist (SIP error code '{0}').", sipResponseData.ResponseCode);
                    case WrappedSipErrorCode.Unauthorized:
                    case WrappedSipErrorCode.Forbidden:
                        return
                            string.Format("Could not establish call to send message because the remote user because of a permissions conflict (SIP error code '{0}').", sipResponseData.ResponseCode);
                    case WrappedSipErrorCode.CallDoesNotExist:
                    case WrappedSipErrorCode.Decline:
                        return
                            string.Format("Could not establish call to send message because the remote user declined the message (SIP error code '{0}').", sipResponseData.ResponseCode);
                    default:
                        return
                            string.Format("Could not establish call to send message because a failure response was received (SIP error code '{0}'). See the inner exception for details.", sipResponseData.ResponseCode);
                }
            }

            if (IsUnsupportedMediaTypeResponse(sipResponseData, diagnosticHeader))
            {
                // Quotes the diagnostic error code constant for the same reason as in the send
                // description.
                return string.Format("Could not establish call to send message because the remote user is unavailable (SIP error code '{0}').",
                    UnsupportedMediaTypesErrorCode);
            }

            return "Could not establish call to send message because a failure response was received. See the inner exception for details.";
        }

        /// <summary>
        /// Identifies whether the <paramref name="sipResponseData"/> represents a timeout
        /// response or not.
        /// </summary>
        /// <param name="sipResponseData">The data to evaluate.</param>
        /// <returns>True if the <paramref name="sipResponseData"/> represents a timeout response,
        /// false if it does not.</returns>
        public static bool IsTimeoutResponse(WrappedSipResponseData sipResponseData)
        {
            // Null-tolerant, so callers can pass response data straight from an exception without
            // checking it first.
            return sipResponseData != null && sipResponseData.ResponseCode == WrappedSipErrorCode.TimedOut;
        }

        /// <summary>
        /// Converts an operation <paramref name="operationFailureReason"/> (received underneath the
        /// current automation session) to a description as to the cause of an establish operation error.
        /// </summary>
        /// <param name="operationFailureReason">The operation failure to translate to a description.</param>
        /// <returns>The error description as to why the operation could not be sent.</returns>
        /// <remarks>Usually preceeding a message send as in an IM.</remarks>
        public static string GetEstablishErrorDescription(WrappedOperationFailureReason operationFailureReason)
        {
            // Same case groups as GetMessageSendErrorDescription(WrappedOperationFailureReason)
            // and GetOperationFailureReasonDescription; only the prefix differs.
            switch (operationFailureReason)
            {
                case WrappedOperationFailureReason.Aborted:
                    return "Could not establish call to send message because the operation was aborted.";
                case WrappedOperationFailureReason.ConnectionThrottling:
                    return "Could not establish call to send message because the connection was throttled.";
                case WrappedOperationFailureReason.EndpointTerminated:
                    return "Could not establish call to send mesage because the endpoint terminated.";
                case WrappedOperationFailureReason.InvalidSessionState:
                // SessionRetrying is reported with the same text as an invalid session state.
                case WrappedOperationFailureReason.SessionRetrying:
                    return "Could not establish call to send message because the session is in an invalid state.";
                case WrappedOperationFailureReason.SessionTerminated:
                // A session that ended after a 200 response is reported like any other terminated
                // session.
                case WrappedOperationFailureReason.SessionTerminatedAfter200Response:
                    return "Could not establish call to send message because the session was terminated.";
                default:
                    return "Could not establish call to send message. See the inner exception for details.";
            }
        }

        /// <summary>
        /// Converts an operation <paramref name="operationFailureReason"/> (received underneath the
        /// current automation session) to a description as to the cause of a message send
        /// error.
        /// </summary>
        /// <param name="operationFailureReason">The operation failure to translate to a description.</param>
        /// <returns>The error description as to why the message could not be sent.</returns>
        public static string GetMessageSendErrorDescription(WrappedOperationFailureReason operationFailureReason)
        {
            switch (operationFailureReason)
            {
                case WrappedOperationFailureReason.Aborted:
                    return "Could not send message because the operation was aborted.";
                case WrappedOperationFailureReason.ConnectionThrottling:
                    return "Could not send message because the connection was throttled.";
                case WrappedOperationFailureReason.EndpointTerminated:
                    return "Could not send mesage because the endpoint terminated.";
                case WrappedOperationFailureReason.InvalidSessionState:
                case WrappedOperationFailureReason.SessionRetrying:
                    return "Could not send message because the session is in an invalid state.";
                case WrappedOperationFailureReason.SessionTerminated:
                case WrappedOperationFailureReason.SessionTerminatedAfter200Response:
                    return "Could not send message because the session was terminated.";
                default:
                    return "Could not send message. See the inner exception for details.";
            }
        }

        /// <summary>
        /// Converts a wrapped operation failure reason to a failure reason description
        /// indicating why calling accept failed.
        /// </summary>
        /// <param name="operationFailureException">The exception to translate to a description.</param>
        /// <returns>The error description as to why the operation could not be sent.</returns>
        /// <remarks>Usually preceeding a message send as in an IM.</remarks>
        public static string GetAcceptCallErrorLogDescription(WrappedOperationFailureException operationFailureException)
        {
            // Throws for a null exception instead of returning a generic text, because the reason
            // is read from it.
            CaldaVex.Core.Common.Runtime.AssertionHelper.NotNull(operationFailureException, "operationFailureException");
            // The returned fragment starts in lower case and ends with a full stop, so callers
            // append it to their own sentence prefix.
            return GetOperationFailureReasonDescription(operationFailureException.FailureReason);
        }

        /// <summary>
        /// Converts a command failure <paramref name="commandFailureReason"/> (received underneath the
        /// current automation session) to a failure description indicating the reason why
        /// a conference join operation was terminated, from the UCMA platform's perspective.
        /// </summary>
        /// <param name="commandFailureReason">The failure reason.</param>
        /// <returns>A description to log.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Mostly a single statement per item of an enumeration, so in a switch.")]
        public static string GetMultipartyJoinErrorDescription(WrappedCommandFailureReason commandFailureReason)
        {
            // Each case is a full sentence for logs; unlisted reasons fall to the default, which
            // points to the inner exception.
            switch (commandFailureReason)
            {
                case WrappedCommandFailureReason.ConferenceDoesNotExist:
                    return "Could not join multiparty as the conference does not exists.";
                case WrappedCommandFailureReason.Forbidden:
                    return "Could not join multiparty as access is forbidden.";
                case WrappedCommandFailureReason.InvalidConferenceId:
                    return "Could not join multiparty as the conference ID is invalid.";
                case WrappedCommandFailureReason.MaximumConferencesExceeded:
                    return "Could not join multiparty as the server conference limit has been reached.";
                case WrappedCommandFailureReason.MaximumMeetingSizeExceeded:
                    return "Could not join multiparty as the conference is full.";
                case WrappedCommandFailureReason.NotSupported:
                    return "Could not join multiparty as conferencing is not supported.";
                case WrappedCommandFailureReason.RequestCancelled:
                    return "Could not join multiparty as the request was cancelled.";
                case WrappedCommandFailureReason.RequestMalformed:
                    return "Could not join multiparty as the request is invalid.";
                case WrappedCommandFailureReason.RequestTooLarge:
                    return "Could not join multiparty as the request exceeded the request size limit.";
                case WrappedCommandFailureReason.ServerBusy:
                    return "could not join multiparty as the server is currently busy.";
                case WrappedCommandFailureReason.Timeout:
                    return "Could not join multiparty as the request timeout out.";
                case WrappedCommandFailureReason.Unauthorized:
                    return "Could not join multiparty as the user is unauthorized.";
                case WrappedCommandFailureReason.UserBusy:
                    return "Could not join multiparty as the remote party is busy.";
                case WrappedCommandFailureReason.UserDeclined:
                    return "Could not join multiparty as the remote party declined.";
                case WrappedCommandFailureReason.UserDenied:
                    return "Could not join multiparty as the remote party denied the request.";
                case WrappedCommandFailureReason.UserNotAnswered:
                    return "Could not join multiparty as the remote party failed to answer.";
                case WrappedCommandFailureReason.UserRemoved:
                    return "Could not join multiparty as the remote party removed you from the lobby.";
                default:
                    return "Could not join multiparty. See inner exception for details.";
            }
        }

        /// <summary>
        /// Converts a failure reason (received underneath the current automation session) to 
        /// to a failure reason indicating the reason why
        /// a multiparty chat creation operation was terminated, from the UCMA platform perspective.
        /// </summary>
        /// <param name="commandFailureReason">The failure reason.</param>
        /// <returns>The failure reason as a connector failure reason.</returns>
        public static MultipartyChatCreationFailureReason GetMultipartyChatCreationFailureReason(WrappedCommandFailureReason commandFailureReason)
        {
            // UserNotAnswered and UserRemoved count as a recipient decline, together with
            // UserDeclined and UserDenied.
            switch (commandFailureReason)
            {
                case WrappedCommandFailureReason.UserDeclined:
                case WrappedCommandFailureReason.UserDenied:
                case WrappedCommandFailureReason.UserNotAnswered:
                case WrappedCommandFailureReason.UserRemoved:
                    return MultipartyChatCreationFailureReason.Denied;
                case WrappedCommandFailureReason.ServerBusy:
                    return MultipartyChatCreationFailureReason.ServerUnavailable;
                case WrappedCommandFailureReason.UserBusy:
                    return MultipartyChatCreationFailureReason.UserUnavailable;
                case WrappedCommandFailureReason.MaximumMeetingSizeExceeded:
                    return MultipartyChatCreationFailureReason.MultipartyParticipantLimitExceeded;
                case WrappedCommandFailureReason.MaximumConferencesExceeded:
                    return MultipartyChatCreationFailureReason.MultipartyLimitExceeded;
                case WrappedCommandFailureReason.ConferenceDoesNotExist:
                // An invalid ID is reported the same way as a conference that does not exist.
                case WrappedCommandFailureReason.InvalidConferenceId:
                    return MultipartyChatCreationFailureReason.MultipartyDoesNotExist;
                case WrappedCommandFailureReason.NotSupported:
                    return MultipartyChatCreationFailureReason.NotSupported;
                default:
                    return MultipartyChatCreationFailureReason.Unknown;
            }
        }

        /// <summary>
        /// Converts a failure reason (received underneath the current automation session) to 
        /// to a failure reason indicating the reason why
        /// a multiparty chat join operation was terminated, from the UCMA platform perspective.
        /// </summary>
        /// <param name="commandFailureReason">The failure reason.</param>
        /// <returns>The failure reason as a connector failure reason.</returns>
        public static MultipartyChatJoinFailureReason GetMultiPartyChatJoinFailureReason(WrappedCommandFailureReason commandFailureReason)
        {
            // Same mapping as chat creation, into the join failure type; keep the two in step.
            switch (commandFailureReason)
            {
                case WrappedCommandFailureReason.UserDeclined:
                case WrappedCommandFailureReason.UserDenied:
                case WrappedCommandFailureReason.UserNotAnswered:
                case WrappedCommandFailureReason.UserRemoved:
                    return MultipartyChatJoinFailureReason.Denied;
                case WrappedCommandFailureReason.ServerBusy:
                    return MultipartyChatJoinFailureReason.ServerUnavailable;
                case WrappedCommandFailureReason.UserBusy:
                    return MultipartyChatJoinFailureReason.UserUnavailable;
                case WrappedCommandFailureReason.MaximumMeetingSizeExceeded:
                    return MultipartyChatJoinFailureReason.MultipartyParticipantLimitExceeded;
                case WrappedCommandFailureReason.MaximumConferencesExceeded:
                    return MultipartyChatJoinFailureReason.MultipartyLimitExceeded;
                case WrappedCommandFailureReason.ConferenceDoesNotExist:
                case WrappedCommandFailureReason.InvalidConferenceId:
                    return MultipartyChatJoinFailureReason.MultipartyDoesNotExist;
                case WrappedCommandFailureReason.NotSupported:
                    return MultipartyChatJoinFailureReason.NotSupported;
                default:
                    return MultipartyChatJoinFailureReason.Unknown;
            }
        }

        /// <summary>
        /// Converts a failure reason (received underneath the current automation session) to 
        /// to a failure reason indicating the reason why
        /// a multiparty chat escalation operation (promoting an IM to multiparty)
        /// was terminated, from the UCMA platform perspective.
        /// </summary>
        /// <param name="commandFailureReason">The failure reason.</param>
        /// <returns>The failure reason as a connector failure reason.</returns>
        public static MultipartyChatEscalationFailureReason GetMultipartyChatEscalationErrorReason(WrappedCommandFailureReason commandFailureReason)
        {
            // Unlike creation and join, MaximumMeetingSizeExceeded and InvalidConferenceId are not
            // mapped here and give Unknown.
            switch (commandFailureReason)
            {
                case WrappedCommandFailureReason.UserDeclined:
                case WrappedCommandFailureReason.UserDenied:
                case WrappedCommandFailureReason.UserNotAnswered:
                case WrappedCommandFailureReason.UserRemoved:
                    return MultipartyChatEscalationFailureReason.Denied;
                case WrappedCommandFailureReason.ServerBusy:
                    return MultipartyChatEscalationFailureReason.ServerUnavailable;
                case WrappedCommandFailureReason.UserBusy:
                    return MultipartyChatEscalationFailureReason.UserUnavailable;
                case WrappedCommandFailureReason.MaximumConferencesExceeded:
                    return MultipartyChatEscalationFailureReason.MultipartyLimitExceeded;
                case WrappedCommandFailureReason.ConferenceDoesNotExist:
                // A missing conference during escalation is reported as NotSupported, not as
                // ConferenceDoesNotExist.
                case WrappedCommandFailureReason.NotSupported:
                    return MultipartyChatEscalationFailureReason.NotSupported;
                default:
                    return MultipartyChatEscalationFailureReason.Unknown;
            }
        }

        /// <summary>
        /// Converts an operation failure reason to a log description.
        /// </summary>
        /// <param name="operationFailureReason">The failure reason.</param>
        /// <returns>A description to log.</returns>
        public static string GetOperationFailureReasonDescription(WrappedOperationFailureReason operationFailureReason)
        {
            // The texts are sentence fragments without a leading capital, meant to follow a
            // caller's own prefix.
            switch (operationFailureReason)
            {
                case WrappedOperationFailureReason.Aborted:
                    return "the operation was aborted.";
                case WrappedOperationFailureReason.ConnectionThrottling:
                    return "the connection was throttled.";
                case WrappedOperationFailureReason.EndpointTerminated:
                    return "the endpoint terminated.";
                case WrappedOperationFailureReason.InvalidSessionState:
                case WrappedOperationFailureReason.SessionRetrying:
                    return "the session is in an invalid state.";
                case WrappedOperationFailureReason.SessionTerminated:
                case WrappedOperationFailureReason.SessionTerminatedAfter200Response:
                    return "the session was terminated.";
                default:
                    return "an operation failure occurred. See the exception for details.";
            }
        }

        /// <summary>
        /// Either signal is enough: the diagnostic header code, or an ordinal, case-sensitive match
        /// on the SIP response text.
        /// </summary>
        private static bool IsUnsupportedMediaTypeResponse(WrappedSipResponseData sipResponseData, WrappedDiagnosticHeader diagnosticHeader)
        {
            // ResponseText is dereferenced without a null check, so this relies on it being set
            // whenever sipResponseData is non-null.
            return (diagnosticHeader != null && diagnosticHeader.ErrorCode == UnsupportedMediaTypesErrorCode)
                   || (sipResponseData != null && sipResponseData.ResponseText.Equals(UnsupportedMediaTypeResponseText, System.StringComparison.Ordinal));
        }

        private const int UnsupportedMediaTypesErrorCode = 24078;
        private const string UnsupportedMediaTypeResponseText = "Unsupported Media Type";
    }
}
