/*
 * Converts exceptions from the UCMA signaling and Persistent Chat libraries into the program's own
 * wrapped exception types. Each conversion copies the message, the inner exception and
 * type-specific details such as diagnostic headers, SIP response data, failure reasons and TLS
 * certificate fields. The Exception overload is the entry point for a value whose type is not
 * known: it tests the runtime type in a fixed order, hands off to the matching typed overload, and
 * returns any unrecognised exception unchanged. Every typed overload wraps its InnerException
 * through that same dispatcher, so a whole chain of nested exceptions is converted recursively.
 * The enum Convert methods map each listed value one to one and send any other value to a fallback
 * member. No state is kept between calls.
 */
using Microsoft.Rtc.Collaboration.PersistentChat;
using Microsoft.Rtc.Internal.Sip;
using Microsoft.Rtc.Signaling;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using System;
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.Infrastructure.Ucma50.Utilities
{
    /// <summary>
    /// All conversions are extension methods, so the compiler picks the overload from the static
    /// type. A caller holding a TlsFailureException gets the certificate-aware overload directly,
    /// while one holding a plain Exception goes through the runtime dispatcher further down.
    /// </summary>
    internal static class UcmaExceptionConverter
    {
        /// <summary>
        /// Carries only the message and the recursively wrapped inner exception; a connection
        /// failure has no extra fields to map here.
        /// </summary>
        public static WrappedConnectionFailureException ToWrappedException(this ConnectionFailureException connectionFailureException)
        {
            AssertionHelper.NotNull(connectionFailureException, "connectionFailureException");

            // InnerException is typed as Exception, so this binds to the dispatcher overload
            // rather than recursing into this method. A null inner exception passes every type
            // test there and comes back as null, which keeps the wrapped chain the same length as
            // the original.
            return new WrappedConnectionFailureException(connectionFailureException.Message,
                connectionFailureException.InnerException.ToWrappedException());
        }

        /// <summary>
        /// The TLSException overload copies only message and inner exception; the richer TLS
        /// details belong to the TlsFailureException overload below.
        /// </summary>
        public static WrappedTlsException ToWrappedException(this TLSException tlsException)
        {
            AssertionHelper.NotNull(tlsException, "tlsException");

            return new WrappedTlsException(tlsException.Message, tlsException.InnerException.ToWrappedException());
        }

        public static WrappedTlsFailureException ToWrappedException(this TlsFailureException tlsFailureException)
        {
            AssertionHelper.NotNull(tlsFailureException, "tlsFailureException");

            // The reason is mapped before the certificate is read, so an unrecognised reason still
            // yields Other even when certificate details are missing.
            var failureReason = tlsFailureException.FailureReason.Convert();

            // The three certificate strings start as null and stay null when the exception has no
            // remote certificate, so the wrapped exception can carry a reason without any
            // certificate details.
            string subjectName = null;
            string issuer = null;
            string expirationDate = null;
            // Checking here avoids calling the helper at all when there is no certificate, since
            // the helper asserts its argument is non-null.
            if (tlsFailureException.RemoteCertificate != null)
            {
                // Reading the certificate can fail part way; the helper keeps whatever fields it
                // read before the failure and leaves the rest null.
                TryGetCertificateInformation(tlsFailureException.RemoteCertificate, out subjectName, out issuer, out expirationDate);
            }

            // ErrorCode is passed through as the raw value, while the reason has already been
            // mapped to the wrapped enum.
            return new WrappedTlsFailureException(tlsFailureException.Message,
                tlsFailureException.InnerException.ToWrappedException(), tlsFailureException.ErrorCode, failureReason, subjectName, issuer, expirationDate);
        }

        public static WrappedRegisterException ToWrappedException(this RegisterException registerException)
        {
            AssertionHelper.NotNull(registerException, "registerException");

            // The DiagnosticHeader and SipResponseData converters assert a non-null argument, so
            // each optional property is checked first and a missing one becomes null in the
            // wrapped exception.
            var diagnosticInformation = registerException.DiagnosticInformation != null ? registerException.DiagnosticInformation.Convert() : null;
            var responseData = registerException.ResponseData != null ? registerException.ResponseData.Convert() : null;
            // DeregisterReason is converted unconditionally by a separate converter, unlike the
            // two optional properties above.
            var deregisterReason = UcmaToWrappedTypeConverter.ToWrapped(registerException.DeregisterReason);

            // Register exceptions take the dispatcher's RealTimeException branch rather than the
            // general FailureResponseException branch, so they reach this overload with their
            // deregister reason intact.
            return new WrappedRegisterException(
                registerException.Message,
                registerException.InnerException.ToWrappedException(),
                diagnosticInformation,
                responseData,
                deregisterReason);
        }

        public static WrappedServerPolicyException ToWrappedException(this ServerPolicyException serverPolicyException)
        {
            AssertionHelper.NotNull(serverPolicyException, "serverPolicyException");

            // Same null-guarded conversion as in the other failure-response overloads; either
            // property may be absent independently.
            var diagnosticInformation = serverPolicyException.DiagnosticInformation != null ? serverPolicyException.DiagnosticInformation.Convert() : null;
            var responseData = serverPolicyException.ResponseData != null ? serverPolicyException.ResponseData.Convert() : null;
            // The three warning values are copied as they are, without any mapping.
            return new WrappedServerPolicyException(serverPolicyException.Message,
                serverPolicyException.InnerException.ToWrappedException(),
                diagnosticInformation,
                responseData,
                serverPolicyException.WarningCode,
                serverPolicyException.Warning,
                serverPolicyException.WarningAgent);
        }

        /// <summary>
        /// Message parsing failures keep the reason and the line number that the parser reported.
        /// </summary>
        public static WrappedMessageParsingException ToWrappedException(this MessageParsingException messageParsingException)
        {
            AssertionHelper.NotNull(messageParsingException, "messageParsingException");

            // Reasons outside BadHeader, BadMessageBody and Other all map to Other.
            var reason = messageParsingException.Reason.Convert();

            // LineNumber is copied unchanged, so whatever value the parser reported survives into
            // the wrapped exception.
            return new WrappedMessageParsingException(
                messageParsingException.Message,
                messageParsingException.InnerException.ToWrappedException(),
                reason,
                messageParsingException.LineNumber);
        }

        public static WrappedPublishSubscribeException ToWrappedException(this PublishSubscribeException publishSubscribeException)
        {
            AssertionHelper.NotNull(publishSubscribeException, "publishSubscribeException");

            // Diagnostic information and response data are optional here too; each missing one
            // becomes null.
            var diagnosticInformation = publishSubscribeException.DiagnosticInformation != null ? publishSubscribeException.DiagnosticInformation.Convert() : null;
            var responseData = publishSubscribeException.ResponseData != null ? publishSubscribeException.ResponseData.Convert() : null;

            // FaultCode is copied unchanged, without any mapping to a wrapped enum.
            return new WrappedPublishSubscribeException(
                publishSubscribeException.Message,
                publishSubscribeException.InnerException.ToWrappedException(),
                diagnosticInformation,
                responseData,
                publishSubscribeException.FaultCode);
        }

        /// <summary>
        /// Reached from the dispatcher only for FailureResponseExceptions that are none of the
        /// three more specific kinds, which get their own overloads with extra fields.
        /// </summary>
        public static WrappedFailureResponseException ToWrappedException(this FailureResponseException failureResponseException)
        {
            AssertionHelper.NotNull(failureResponseException, "failureResponseException");

            // Null-guarded for the same reason as above: the Convert overloads would reject a null
            // argument.
            var diagnosticInformation = failureResponseException.DiagnosticInformation != null ? failureResponseException.DiagnosticInformation.Convert() : null;
            var responseData = failureResponseException.ResponseData != null ? failureResponseException.ResponseData.Convert() : null;

            return new WrappedFailureResponseException(failureResponseException.Message,
                failureResponseException.InnerException.ToWrappedException(), diagnosticInformation, responseData);
        }

        /// <summary>
        /// Timeouts carry no extra details beyond the message and inner exception.
        /// </summary>
        public static WrappedOperationTimeoutException ToWrappedException(this OperationTimeoutException operationTimeoutException)
        {
            AssertionHelper.NotNull(operationTimeoutException, "operationTimeoutException");

            return new WrappedOperationTimeoutException(operationTimeoutException.Message,
                operationTimeoutException.InnerException.ToWrappedException());
        }

        public static WrappedOperationFailureException ToWrappedException(this OperationFailureException operationFailureException)
        {
            AssertionHelper.NotNull(operationFailureException, "operationFailureException");

            // Any reason not listed in the OperationFailureReason switch becomes Unknown, so an
            // unexpected value never fails the conversion.
            WrappedOperationFailureReason failureReason = operationFailureException.FailureReason.Convert();

            return new WrappedOperationFailureException(operationFailureException.Message,
                operationFailureException.InnerException.ToWrappedException(), failureReason);
        }

        public static WrappedAuthenticationException ToWrappedException(this AuthenticationException authenticationException)
        {
            AssertionHelper.NotNull(authenticationException, "authenticationException");

            // Authentication failures can carry both SIP diagnostics and a mapped failure reason;
            // the two optional objects are null-guarded independently.
            var diagnosticInformation = authenticationException.DiagnosticInformation != null ? authenticationException.DiagnosticInformation.Convert() : null;
            var responseData = authenticationException.ResponseData != null ? authenticationException.ResponseData.Convert() : null;
            // Unlisted authentication reasons map to None, as the switch below shows.
            var failureReason = authenticationException.FailureReason.Convert();

            return new WrappedAuthenticationException(authenticationException.Message,
                authenticationException.InnerException.ToWrappedException(),
                diagnosticInformation,
                responseData,
                failureReason);
        }

        /// <summary>
        /// The dispatcher uses this overload last for signaling exceptions, after every more
        /// specific RealTimeException kind has been ruled out.
        /// </summary>
        public static WrappedRealTimeException ToWrappedException(this RealTimeException realTimeException)
        {
            AssertionHelper.NotNull(realTimeException, "realTimeException");

            return new WrappedRealTimeException(realTimeException.Message,
                realTimeException.InnerException.ToWrappedException());
        }

        /// <summary>
        /// Room session state failures carry only the message and the wrapped inner exception.
        /// </summary>
        public static WrappedChatRoomSessionStateException ToWrappedException(this ChatRoomSessionStateException chatRoomSessionStateException)
        {
            AssertionHelper.NotNull(chatRoomSessionStateException, "chatRoomSessionStateException");

            return new WrappedChatRoomSessionStateException(
                chatRoomSessionStateException.Message,
                chatRoomSessionStateException.InnerException.ToWrappedException());
        }

        /// <summary>
        /// Command failures add an error code, mapped through the PersistentChatErrorCode switch
        /// below.
        /// </summary>
        public static WrappedCommandFailedException ToWrappedException(this CommandFailedException commandFailedException)
        {
            AssertionHelper.NotNull(commandFailedException, "commandFailedException");

            return new WrappedCommandFailedException(
                commandFailedException.Message,
                commandFailedException.InnerException.ToWrappedException(),
                commandFailedException.ErrorCode.Convert());
        }


        /// <summary>
        /// Only the message and the wrapped inner exception are kept for chat server connection
        /// failures.
        /// </summary>
        public static WrappedChatServerConnectionException ToWrappedException(this ChatServerConnectionException chatServerConnectionException)
        {
            AssertionHelper.NotNull(chatServerConnectionException, "chatServerConnectionException");

            return new WrappedChatServerConnectionException(
                chatServerConnectionException.Message,
                chatServerConnectionException.InnerException.ToWrappedException());
        }
        /// <summary>
        /// The object built is a WrappedChatServerConnectionException, returned through the
        /// WrappedGroupChatException return type, with only message and wrapped inner exception.
        /// </summary>
        public static WrappedGroupChatException ToWrappedException(this PersistentChatException persistentChatException)
        {
            AssertionHelper.NotNull(persistentChatException, "persistentChatException");

            return new WrappedChatServerConnectionException(
                persistentChatException.Message,
                persistentChatException.InnerException.ToWrappedException());
        }      

        /// <summary>
        /// Tests the runtime type in order and returns the first match, so the order decides which
        /// overload an exception reaches when it matches more than one test. A null argument
        /// matches nothing and is returned as null; any other unrecognised exception is returned as
        /// the same instance, unwrapped.
        /// </summary>
        public static Exception ToWrappedException(this Exception exception)
        {
            // Authentication exceptions are tested first, so one that also matches a later test
            // always gets the authentication mapping with its failure reason.
            var authenticationException = exception as AuthenticationException;
            if (authenticationException != null)
            {
                return authenticationException.ToWrappedException();
            }
            // The specific chat exception tests sit ahead of the PersistentChatException test
            // further down, so a type matching both takes the earlier, more specific branch.
            var chatRoomSessionStateException = exception as ChatRoomSessionStateException;
            if (chatRoomSessionStateException != null)
            {
                return chatRoomSessionStateException.ToWrappedException();
            }
            var chatServerConnectionException = exception as ChatServerConnectionException;
            if (chatServerConnectionException != null)
            {
                return chatServerConnectionException.ToWrappedException();
            }
            var commandFailedException = exception as CommandFailedException;
            if (commandFailedException != null)
            {
                return commandFailedException.ToWrappedException();
            }
            // A TlsFailureException that also matches ConnectionFailureException is let through
            // here. It then reaches the RealTimeException branch, where its failure reason and
            // certificate fields are read.
            var connectionFailureException = exception as ConnectionFailureException;
            if (connectionFailureException != null
                && !(exception is TlsFailureException))
            {
                return connectionFailureException.ToWrappedException();
            }
            // The three excluded kinds are handled in the RealTimeException branch with their
            // extra fields. Without the exclusions they would stop here and lose their deregister
            // reason, warnings or fault code.
            var failureResponseException = exception as FailureResponseException;
            if (failureResponseException != null
                && !(exception is PublishSubscribeException)
                && !(exception is RegisterException)
                && !(exception is ServerPolicyException))
            {
                return failureResponseException.ToWrappedException();
            }
            var messageParsingException = exception as MessageParsingException;
            if (messageParsingException != null)
            {
                return messageParsingException.ToWrappedException();
            }
            // Operation failures and timeouts are tested before the generic RealTimeException
            // branch so they keep their specific wrapped types.
            var operationFailureException = exception as OperationFailureException;
            if (operationFailureException != null)
            {
                return operationFailureException.ToWrappedException();
            }
            var operationTimeoutException = exception as OperationTimeoutException;
            if (operationTimeoutException != null)
            {
                return operationTimeoutException.ToWrappedException();
            }
            // This test comes after the specific chat exceptions, so only a
            // PersistentChatException matching none of them lands here.
            var persistentChatException = exception as PersistentChatException;
            if (persistentChatException != null)
            {
                return persistentChatException.ToWrappedException();
            }

            // Signaling
            var realtimeException = exception as RealTimeException;
            // Inside this branch the four specific kinds are tested before falling back to the
            // generic RealTimeException wrapper.
            if (realtimeException != null)
            {
                var publishSubscribeException = realtimeException as PublishSubscribeException;
                if (publishSubscribeException != null)
                {
                    return publishSubscribeException.ToWrappedException();
                }
                var registerException = realtimeException as RegisterException;
                if (registerException != null)
                {
                    return registerException.ToWrappedException();
                }
                var serverPolicyException = realtimeException as ServerPolicyException;
                if (serverPolicyException != null)
                {
                    return serverPolicyException.ToWrappedException();
                }
                // TlsFailureException arrives here because the ConnectionFailureException test
                // above skipped it.
                var tlsFailureException = realtimeException as TlsFailureException;
                if (tlsFailureException != null)
                {
                    return tlsFailureException.ToWrappedException();
                }

                // Any remaining RealTimeException keeps only its message and wrapped inner
                // exception.
                return realtimeException.ToWrappedException();
            }

            // Tested after the RealTimeException branch, so only a TLSException matching none of
            // the earlier tests reaches it.
            var tlsException = exception as TLSException;
            if (tlsException != null)
            {
                return tlsException.ToWrappedException();
            }

            // Default to just returning the exception
            return exception;
        }

        /// <summary>
        /// Copies the header's error code, reason, source and sub-error warning, plus the string
        /// from GetValue, into the wrapped header without interpreting any of them.
        /// </summary>
        public static WrappedDiagnosticHeader Convert(this DiagnosticHeader diagnosticHeader)
        {
            AssertionHelper.NotNull(diagnosticHeader, "diagnosticHeader");

            return new WrappedDiagnosticHeader(diagnosticHeader.ErrorCode, diagnosticHeader.Reason, diagnosticHeader.Source,
                diagnosticHeader.SubErrorWarning, diagnosticHeader.GetValue());
        }

        /// <summary>
        /// Every field is copied unchanged except the response code, which goes through
        /// ConvertToSipErrorCode so that an undeclared number becomes Unknown.
        /// </summary>
        public static WrappedSipResponseData Convert(this SipResponseData sipResponseData)
        {
            AssertionHelper.NotNull(sipResponseData, "sipResponseData");

            return new WrappedSipResponseData(sipResponseData.CSeq, sipResponseData.ContentType, sipResponseData.UserAgent,
                sipResponseData.RequestUri, ConvertToSipErrorCode(sipResponseData.ResponseCode), sipResponseData.ResponseText);
        }

        public static WrappedOperationFailureReason Convert(this OperationFailureReason operationFailureReason)
        {
            // Each listed reason maps to the wrapped member of the same name. Unknown is mapped
            // explicitly and is also the default for any other value.
            switch (operationFailureReason)
            {
                case OperationFailureReason.Aborted:
                    return WrappedOperationFailureReason.Aborted;
                case OperationFailureReason.ConnectionThrottling:
                    return WrappedOperationFailureReason.ConnectionThrottling;
                case OperationFailureReason.EndpointTerminated:
                    return WrappedOperationFailureReason.EndpointTerminated;
                case OperationFailureReason.InvalidSessionState:
                    return WrappedOperationFailureReason.InvalidSessionState;
                case OperationFailureReason.MediaFailure:
                    return WrappedOperationFailureReason.MediaFailure;
                case OperationFailureReason.SessionRetrying:
                    return WrappedOperationFailureReason.SessionRetrying;
                case OperationFailureReason.SessionTerminated:
                    return WrappedOperationFailureReason.SessionTerminated;
                case OperationFailureReason.SessionTerminatedAfter200Response:
                    return WrappedOperationFailureReason.SessionTerminatedAfter200Response;
                case OperationFailureReason.Unknown:
                    return WrappedOperationFailureReason.Unknown;
                default:
                    return WrappedOperationFailureReason.Unknown;
            }
        }

        /// <summary>
        /// The int goes through Enum.IsDefined before the cast because a plain cast would accept
        /// any number and produce an enum value with no declared name.
        /// </summary>
        public static WrappedSipErrorCode ConvertToSipErrorCode(Int32 errorCode)
        {
            // If the errorCode is not one of the standard values, we will assume it is Unknown. This is done to insure against
            // bad error codes from the server inadvertently causing UCMA to behave weirdly when it tries to interpret the errorCode
            // in e.g. OperationFailureException.SipErrorCode
            WrappedSipErrorCode sipErrorcode = WrappedSipErrorCode.Unknown;
            // Only a value equal to a declared WrappedSipErrorCode member is cast; every other
            // value, including zero when zero is not declared, keeps the Unknown default set
            // above.
            if (Enum.IsDefined(typeof(WrappedSipErrorCode), errorCode))
            {
                sipErrorcode = (WrappedSipErrorCode)errorCode;
            }

            return sipErrorcode;
        }

        /// <summary>
        /// None is mapped explicitly and is also the fallback for unlisted reasons.
        /// </summary>
        public static WrappedAuthenticationFailureReason Convert(this AuthenticationFailureReason authenticationFailureReason)
        {
            // A value missing from the cases below, such as one added to the library enum, falls
            // to the default and reports None, the same as an authentication failure with no
            // reason.
            switch (authenticationFailureReason)
            {
                case AuthenticationFailureReason.InvalidCredentials:
                    return WrappedAuthenticationFailureReason.InvalidCredentials;
                case AuthenticationFailureReason.MissingCredentials:
                    return WrappedAuthenticationFailureReason.MissingCredentials;
                case AuthenticationFailureReason.NoAuthenticatingAuthority:
                    return WrappedAuthenticationFailureReason.NoAuthenticatingAuthority;
                case AuthenticationFailureReason.NoCommonProtocols:
                    return WrappedAuthenticationFailureReason.NoCommonProtocols;
                case AuthenticationFailureReason.None:
                    return WrappedAuthenticationFailureReason.None;
                case AuthenticationFailureReason.SkewedClock:
                    return WrappedAuthenticationFailureReason.SkewedClock;
                case AuthenticationFailureReason.UnchallengingServer:
                    return WrappedAuthenticationFailureReason.UnchallengingServer;
                default:
                    return WrappedAuthenticationFailureReason.None;
            }
        }

        /// <summary>
        /// Other is mapped explicitly and is also the fallback for unlisted reasons.
        /// </summary>
        public static WrappedTlsFailureReason Convert(this TlsFailureReason tlsFailureReason)
        {
            // Each listed reason maps to the same-named wrapped member, so adding a library value
            // means adding a case here or accepting Other.
            switch (tlsFailureReason)
            {
                case TlsFailureReason.CertificateExpired:
                    return WrappedTlsFailureReason.CertificateExpired;
                case TlsFailureReason.IncorrectNameInRemoteCertificate:
                    return WrappedTlsFailureReason.IncorrectNameInRemoteCertificate;
                case TlsFailureReason.LocalCertificateNotFound:
                    return WrappedTlsFailureReason.LocalCertificateNotFound;
                case TlsFailureReason.Other:
                    return WrappedTlsFailureReason.Other;
                case TlsFailureReason.RemoteCertificateInvalidUsage:
                    return WrappedTlsFailureReason.RemoteCertificateInvalidUsage;
                case TlsFailureReason.RemoteCertificateRevoked:
                    return WrappedTlsFailureReason.RemoteCertificateRevoked;
                case TlsFailureReason.RemoteDisconnected:
                    return WrappedTlsFailureReason.RemoteDisconnected;
                case TlsFailureReason.TlsNegotiationFailure:
                    return WrappedTlsFailureReason.TlsNegotiationFailure;
                case TlsFailureReason.UntrustedRemoteCertificate:
                    return WrappedTlsFailureReason.UntrustedRemoteCertificate;
                default:
                    return WrappedTlsFailureReason.Other;
            }
        }

        /// <summary>
        /// Unlisted parsing reasons fall back to Other.
        /// </summary>
        public static WrappedParsingFailureReason Convert(this ParsingFailureReason parsingFailureReason)
        {
            // Only three reasons are listed, and every other value ends up as Other.
            switch (parsingFailureReason)
            {
                case ParsingFailureReason.BadHeader:
                    return WrappedParsingFailureReason.BadHeader;
                case ParsingFailureReason.BadMessageBody:
                    return WrappedParsingFailureReason.BadMessageBody;
                case ParsingFailureReason.Other:
                    return WrappedParsingFailureReason.Other;
                default:
                    return WrappedParsingFailureReason.Other;
            }
        }

        /// <summary>
        /// Values missing from this list collapse to UnknownServerError.
        /// </summary>
        public static WrappedGroupChatErrorCode Convert(this PersistentChatErrorCode persistentChatErrorCode)
        {
            // Each listed code maps to the same-named wrapped member. A code missing from the list
            // is reported as UnknownServerError, the same as the explicit UnknownServerError case.
            switch (persistentChatErrorCode)
            {
                case PersistentChatErrorCode.UnknownServerError:
                    return WrappedGroupChatErrorCode.UnknownServerError;
                case PersistentChatErrorCode.CannotGetParticipantList:
                    return WrappedGroupChatErrorCode.CannotGetParticipantList;
                case PersistentChatErrorCode.CommandFailed:
                    return WrappedGroupChatErrorCode.CommandFailed;
                case PersistentChatErrorCode.DataCollision:
                    return WrappedGroupChatErrorCode.DataCollision;
                case PersistentChatErrorCode.DatabaseConnection:
                    return WrappedGroupChatErrorCode.DatabaseConnection;
                case PersistentChatErrorCode.DuplicateAddinName:
                    return WrappedGroupChatErrorCode.DuplicateAddinName;
                case PersistentChatErrorCode.DuplicateRoomName:
                    return WrappedGroupChatErrorCode.DuplicateRoomName;
                case PersistentChatErrorCode.ErrorPermission:
                    return WrappedGroupChatErrorCode.ErrorPermission;
                case PersistentChatErrorCode.FileDownloadFailed:
                    return WrappedGroupChatErrorCode.FileDownloadFailed;
                case PersistentChatErrorCode.FileUploadFailed:
                    return WrappedGroupChatErrorCode.FileUploadFailed;
                case PersistentChatErrorCode.InvalidArgument:
                    return WrappedGroupChatErrorCode.InvalidArgument;
                case PersistentChatErrorCode.InvalidFlowOfOperations:
                    return WrappedGroupChatErrorCode.InvalidFlowOfOperations;
                case PersistentChatErrorCode.InvalidToken:
                    return WrappedGroupChatErrorCode.InvalidToken;
                case PersistentChatErrorCode.LimitExceeded:
                    return WrappedGroupChatErrorCode.LimitExceeded;
                case PersistentChatErrorCode.MsgNotSupported:
                    return WrappedGroupChatErrorCode.MsgNotSupported;
                case PersistentChatErrorCode.NoSuchNode:
                    return WrappedGroupChatErrorCode.NoSuchNode;
                case PersistentChatErrorCode.NoSuchPrincipal:
                    return WrappedGroupChatErrorCode.NoSuchPrincipal;
                case PersistentChatErrorCode.NodeDisabled:
                    return WrappedGroupChatErrorCode.NodeDisabled;
                case PersistentChatErrorCode.NodeHierarchyViolation:
                    return WrappedGroupChatErrorCode.NodeHierarchyViolation;
                case PersistentChatErrorCode.PresenterNotInMemList:
                    return WrappedGroupChatErrorCode.PresenterNotInMemList;
                case PersistentChatErrorCode.PrincipalsAlreadyDefined:
                    return WrappedGroupChatErrorCode.PrincipalsAlreadyDefined;
                case PersistentChatErrorCode.PrincipalsNotInScope:
                    return WrappedGroupChatErrorCode.PrincipalsNotInScope;
                case PersistentChatErrorCode.ServerError:
                    return WrappedGroupChatErrorCode.ServerError;
                case PersistentChatErrorCode.UnableToCreateRoom:
                    return WrappedGroupChatErrorCode.UnableToCreateRoom;
                case PersistentChatErrorCode.UserNotJoined:
                    return WrappedGroupChatErrorCode.UserNotJoined;
                default:
                    return WrappedGroupChatErrorCode.UnknownServerError;
            }
        }



        /// <summary>
        /// Fills the three out values from the certificate and never lets a non-critical failure
        /// escape, so a broken certificate cannot stop the TLS exception itself from being wrapped.
        /// </summary>
        private static void TryGetCertificateInformation(X509Certificate certificate, out string subject, out string issuer,
            out string expirationDate)
        {
            AssertionHelper.NotNull(certificate, "certificate");

            // The out values are reset before any property is read, so each one has a defined null
            // value even when the very first read throws.
            subject = null;
            issuer = null;
            expirationDate = null;

            try
            {
                if (certificate != null)
                {
                    // The reads happen in order and each value is kept as soon as it is read. For
                    // example, if Subject succeeds and Issuer throws, the caller gets the subject
                    // with issuer and expiration date both null.
                    subject = certificate.Subject;
                    issuer = certificate.Issuer;
                    expirationDate = certificate.GetExpirationDateString();
                }
            }
            catch (Exception e)
            {
                // Exceptions that ExceptionHelper classes as critical are rethrown with their
                // original stack; all others are dropped, and whatever fields were already read
                // are kept.
                if (ExceptionHelper.IsCriticalException(e)) throw;
            }
        }
    }
}
