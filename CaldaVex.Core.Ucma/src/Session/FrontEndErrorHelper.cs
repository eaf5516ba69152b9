/*
 * Converts wrapped authentication, failure-response, connection-failure and TLS exceptions raised
 * while connecting to a front end into the connector's AuthenticationException or
 * ConnectionException. Each converted exception carries a failure reason category and keeps the
 * original as its inner exception. Each HandleException overload throws on every path, so a call
 * never returns normally and a caller can use it as a rethrow inside a catch block. Checks run in
 * a fixed order and the first match wins. Anything unmatched falls to a generic exception:
 * InvalidCredentials for authentication and Unknown for the other three overloads. The class keeps
 * no state beyond two constants used for matching.
 */
namespace CaldaVex.Core.Ucma.Session
{
    using System;
    using System.Net.Sockets;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.Wrappers.Signaling;

    internal static class FrontEndErrorHelper
    {
        /// <summary>
        /// The hex literal is larger than int.MaxValue, so the unchecked cast is what lets it
        /// become an int constant usable as a case label in the TLS overload.
        /// </summary>
        private const int TlsCertificateSignatureVerificationErrorCode = unchecked((int)0x80096004);

        /// <summary>
        /// Compared ordinally against the register failure's response text, so case and exact
        /// wording must match.
        /// </summary>
        private const string RedirectionErrorResponseText = "Redirect request to Home Server";

        /// <summary>
        /// Chooses the category by FailureReason alone. Protocol and clock problems are
        /// infrastructure problems, while a missing authority or rejected credentials are
        /// credential problems. Any other reason reaches the generic throw at the end.
        /// </summary>
        public static void HandleException(WrappedAuthenticationException authenticationException)
        {
            AssertionHelper.NotNull(authenticationException, nameof(authenticationException));

            // The credentials may be fine here, since the server could not check them with any
            // shared protocol, so the reason is Infrastructure and not InvalidCredentials.
            if (authenticationException.FailureReason == WrappedAuthenticationFailureReason.NoCommonProtocols)
            {
                throw new AuthenticationException(
                    "Log on failed because the credentials could not be validated by the remote server " +
                        "because the authentication protocol used was not supported.",
                    authenticationException,
                    AuthenticationFailureReason.Infrastructure);
            }

            // A clock skew between hosts is also an environment problem, so it is reported as
            // Infrastructure.
            if (authenticationException.FailureReason == WrappedAuthenticationFailureReason.SkewedClock)
            {
                throw new AuthenticationException(
                    "Log on failed because the credentials could not be validated by the remote server " +
                        "because of a clock skew.",
                    authenticationException,
                    AuthenticationFailureReason.Infrastructure);
            }

            // No authority for the supplied credentials is treated like bad credentials, so a
            // caller sees the same category as for a rejected password.
            if (authenticationException.FailureReason == WrappedAuthenticationFailureReason.NoAuthenticatingAuthority)
            {
                throw new AuthenticationException(
                    "Log on failed because the credentials could not be validated because no authority is " +
                        "available for the supplied credentials.",
                    authenticationException,
                    AuthenticationFailureReason.InvalidCredentials);
            }

            if (authenticationException.FailureReason == WrappedAuthenticationFailureReason.InvalidCredentials)
            {
                throw new AuthenticationException(
                    "Log on failed because the remote server determined that the credentials were invalid.",
                    authenticationException,
                    AuthenticationFailureReason.InvalidCredentials);
            }

            // The reason is formatted by its enum name, so an unmatched reason still appears in
            // the message text.
            var exceptionMessage = string.Format(
                "Log on failed because the credentials could not be validated by the remote server with reason " +
                    "'{0}'.",
                authenticationException.FailureReason);

            // 401 = "Unauthorized"
            // Occurred against Lync 2010 frontend when authenticating with a disabled account.
            var isCredentialsException =
                authenticationException.DiagnosticInformation != null &&
                authenticationException.DiagnosticInformation.ErrorCode == 1000 &&
                authenticationException.SipResponseData != null &&
                authenticationException.SipResponseData.ResponseCode == WrappedSipErrorCode.Unauthorized;

            // Any reason not matched above is reported as InvalidCredentials.
            throw new AuthenticationException(
                exceptionMessage,
                authenticationException,
                isCredentialsException
                    ? AuthenticationFailureReason.InvalidCredentials
                    : AuthenticationFailureReason.InvalidCredentials);
        }

        /// <summary>
        /// Diagnostic error codes are checked first, and each known code gives an
        /// AuthenticationException. Only when none matches is the inner register exception examined
        /// for a home-server redirect. Anything else becomes a ConnectionException with Unknown.
        /// </summary>
        public static void HandleException(WrappedFailureResponseException failureResponseException)
        {
            AssertionHelper.NotNull(failureResponseException, nameof(failureResponseException));

            // The diagnostic header can be null, so every code test checks it first. A null header
            // skips all four code checks and goes straight to the redirect test.
            var diagnosticHeader = failureResponseException.DiagnosticInformation;
            if (diagnosticHeader != null && diagnosticHeader.ErrorCode == 1003)
            {
                // Occurred with Lync Server 2010 when the SIP URI couldn't be resolved.
                throw new AuthenticationException(
                    "Failed to connect to the front end server because the account does not exist (error code " +
                        "1003 was returned). See the inner exception for details.",
                    failureResponseException,
                    AuthenticationFailureReason.InvalidCredentials);
            }

            // This code also reports InvalidCredentials, even though its message blames domain
            // resolution and not the account.
            if (diagnosticHeader != null && diagnosticHeader.ErrorCode == 1008)
            {
                // Occurred with Skype for Business Server when the SIP URI couldn't be resolved by a frontend
                // that was configured to be direct routed to by CaldaVex but was not able to resolve SIP URIs due
                // to Active Directory permissions.
                throw new AuthenticationException(
                    "Failed to connect to the front end server because the SIP address domain could not be " +
                    "resolved (error code 1008 was returned). See the inner exception for details.",
                    failureResponseException,
                    AuthenticationFailureReason.InvalidCredentials);
            }

            if (diagnosticHeader != null && diagnosticHeader.ErrorCode == 4005)
            {
                // Occurred with Lync Server 2010 when the SIP URI couldn't be looked up by the frontend.
                throw new AuthenticationException(
                    "Failed to connect to the front end server because the SIP address is invalid (error code " +
                        "4005 was returned). See the inner exception for details.",
                    failureResponseException,
                    AuthenticationFailureReason.InvalidCredentials);
            }

            // Unlike the other three codes, which report InvalidCredentials, a disabled account
            // reports IdentityNotEnabled.
            if (diagnosticHeader != null && diagnosticHeader.ErrorCode == 4050)
            {
                throw new AuthenticationException(
                    "Failed to connect to the front end server because the account is disabled (error code " +
                        "4050 was returned). See the inner exception for details.",
                    failureResponseException,
                    AuthenticationFailureReason.IdentityNotEnabled);
            }

            // All three conditions must hold: the inner exception is a register exception, it
            // carries response data, and its text equals the redirect constant exactly. A register
            // failure without response data falls through to the generic Unknown case.
            if (failureResponseException.InnerException is WrappedRegisterException registerException &&
                registerException.SipResponseData != null &&
                string.Equals(registerException.SipResponseData.ResponseText, RedirectionErrorResponseText, StringComparison.Ordinal))
            {
                // This error can occur when CaldaVex is configured to connect via a Front End Pool -
                // If CaldaVex attempts to authenticate with a Front End Node that is not the
                // "home" node for the authenticating user, the node CaldaVex is currently connected to
                // ends up attempting to forward the request to the "home" node which ends up failing as
                // while the "home" node can be connected to CaldaVex doesn't know how.
                //
                // This will never occur when directly routing to Front End Nodes as any authentication
                // failure or error for the node would be determined instead.
                //
                // A workaround for this case is to configure ALL FRONT END NODES ON THE TOPOLOGY
                // into CaldaVex when connecting to Front End Pools.
                // That way the "home" node for a given user is guaranteed to be in CaldaVex's list of
                // nodes it can connect to.
                throw new ConnectionException(
                    "Failed to connect to the frontend server as a redirected connection could not be made. See " +
                        "the inner exception for details. Ensure that the local process can connect to all frontend " +
                        "pools/nodes in the topology.",
                    failureResponseException,
                    ConnectionFailureReason.CouldNotConnect);
            }

            // No specific failure reason is known, so Unknown is reported.
            throw new ConnectionException(
                "Failed to connect to the front end server because a failed response was received. See the inner exception for " +
                "details.",
                failureResponseException, ConnectionFailureReason.Unknown);
        }

        /// <summary>
        /// Only socket-level causes get specific reasons. A connection failure whose inner
        /// exception is missing or is not a SocketException is reported as Unknown.
        /// </summary>
        public static void HandleException(WrappedConnectionFailureException connectionFailureException)
        {
            AssertionHelper.NotNull(connectionFailureException, nameof(connectionFailureException));

            if (!(connectionFailureException.InnerException is SocketException socketException))
            {
                throw new ConnectionException(
                    "Failed to establish a connection to the remote host. See the inner exception for details.",
                    connectionFailureException, ConnectionFailureReason.Unknown);
            }

            #pragma warning disable IDE0010 // Missing switch cases covered by default
            // Four socket errors get their own reasons. Every other error code goes to the default
            // case, which names the code in the message.
            switch (socketException.SocketErrorCode)
            #pragma warning restore IDE0010 // Missing switch cases covered by default
            {
                // A host name that cannot be resolved is classed as a configuration problem, not
                // as a timeout or refusal.
                case SocketError.HostNotFound:
                    throw new ConnectionException(
                        $"Failed to establish a connection as the remote host could not be found. " +
                            $"The connection failed with socket error '{socketException.SocketErrorCode}'. " +
                            $"See the inner exception for details.",
                        connectionFailureException,
                        ConnectionFailureReason.ConfigurationResolutionFailed);
                // Only a socket timeout maps to ConnectionTimedOut; every other overload here uses
                // other reasons.
                case SocketError.TimedOut:
                    throw new ConnectionException(
                        $"Failed to establish a connection as the connection to the remote host timed out. " +
                            $"The connection failed with socket error '{socketException.SocketErrorCode}'. " +
                            $"See the inner exception for details.",
                        connectionFailureException,
                        ConnectionFailureReason.ConnectionTimedOut);
                case SocketError.ConnectionRefused:
                    throw new ConnectionException(
                        $"Failed to establish a connection as the remote host refused the connection. " +
                            $"The connection failed with socket error '{socketException.SocketErrorCode}'. " +
                            $"See the inner exception for details.",
                        connectionFailureException,
                        ConnectionFailureReason.ConnectionRefused);
                // A reset shares the ConnectionRefused reason with an outright refusal. Its
                // message points to trust or certificate setup instead of the inner exception.
                case SocketError.ConnectionReset:
                    throw new ConnectionException(
                        $"Failed to establish a connection as the remote host closed the connection. " +
                            $"The connection failed with socket error '{socketException.SocketErrorCode}'. " +
                            $"This may be because the local host has not been added as a trusted application server or " +
                            $"because the local certificate is invalid.",
                        connectionFailureException,
                        ConnectionFailureReason.ConnectionRefused);
                // For example, a NetworkUnreachable error lands here and is reported as Unknown,
                // with its name in the message.
                default:
                    throw new ConnectionException(
                        $"Failed to establish a connection as the socket connection failed with socket error " +
                            $"'{socketException.SocketErrorCode}'. See the inner exception for details.",
                        connectionFailureException, ConnectionFailureReason.Unknown);
            }
        }

        /// <summary>
        /// The raw error code is checked before FailureReason. A certificate signature verification
        /// code therefore reports an untrusted chain whatever FailureReason says.
        /// </summary>
        public static void HandleException(WrappedTlsFailureException tlsFailureException)
        {
            AssertionHelper.NotNull(tlsFailureException, nameof(tlsFailureException));

            switch (tlsFailureException.ErrorCode)
            {
                case TlsCertificateSignatureVerificationErrorCode:
                    throw new ConnectionException(
                        "Failed to establish a connection as the remote certificate has an untrusted chain.",
                        tlsFailureException,
                        ConnectionFailureReason.RemoteCertificateChainUntrusted);
            }

            // Expired and untrusted certificates both map to RemoteCertificateChainUntrusted,
            // while a name mismatch maps to InvalidCertificate.
            switch (tlsFailureException.FailureReason)
            {
                case WrappedTlsFailureReason.IncorrectNameInRemoteCertificate:
                    throw new ConnectionException(
                        "Failed to establish a connection as the remote certificate has an incorrect name.",
                        tlsFailureException,
                        ConnectionFailureReason.InvalidCertificate);
                case WrappedTlsFailureReason.CertificateExpired:
                    throw new ConnectionException(
                        "Failed to establish a connection as the remote certificate has expired.",
                        tlsFailureException,
                        ConnectionFailureReason.RemoteCertificateChainUntrusted);
                case WrappedTlsFailureReason.UntrustedRemoteCertificate:
                    throw new ConnectionException(
                        "Failed to establish a connection as the remote certificate has an untrusted chain.",
                        tlsFailureException,
                        ConnectionFailureReason.RemoteCertificateChainUntrusted);
                // A remote disconnect is reported as a refused connection, matching how the socket
                // overload treats a reset.
                case WrappedTlsFailureReason.RemoteDisconnected:
                    // Occurs when scanning ports, presumably due to immediate remote disconnect after TLS attempt.
                    throw new ConnectionException(
                        "Failed to establish a connection as the remote host closed the connection. This may " +
                        "be because the local host has not been added as a trusted application server.",
                        tlsFailureException,
                        ConnectionFailureReason.ConnectionRefused);
            }

            // Reached when neither switch matched, including any FailureReason value not listed in
            // the second switch.
            throw new ConnectionException(
                "Failed to establish a connection due to a TLS failure. See the inner exception for details.",
                tlsFailureException, ConnectionFailureReason.Unknown);
        }
    }
}
