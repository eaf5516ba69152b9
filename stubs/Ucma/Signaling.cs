// Stand-in for the signaling layer of Microsoft UCMA 5.0 (namespace Microsoft.Rtc.Signaling): SIP data, addresses,
// connections, endpoints and the exception family, as far as the UCMA 5.0 adapter (`CaldaVex.Core.Infrastructure.Ucma50`) uses them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Net.Mime;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.Rtc.StandIn;

namespace Microsoft.Rtc.Signaling
{
    public enum SipTransportType { Tcp, Tls }

    [Flags]
    public enum SipAuthenticationProtocols { None = 0, Ntlm = 1, Kerberos = 2 }

    public enum MessageType { Message, Info, Options, BeNotify, Service, Notify }

    public enum RegistrationState { Registering, Registered, Unregistering, Unregistered }

    public enum RegistrationTransitionReason { Authentication, ConnectionDropped, ConnectionFailure, Credentials, None, PreferredRegistrarChanged, RegistrationRefresh, Timeout, TooManyActiveEndpoint, UnauthorizedAccess, UserChanged, UserMoved, UserServicesUnavailable }

    public enum AuthenticationFailureReason { InvalidCredentials, MissingCredentials, NoAuthenticatingAuthority, NoCommonProtocols, None, SkewedClock, UnchallengingServer }

    public enum OperationFailureReason { Aborted, ConnectionThrottling, EndpointTerminated, InvalidSessionState, MediaFailure, SessionRetrying, SessionTerminated, SessionTerminatedAfter200Response, Unknown }

    public enum ParsingFailureReason { BadHeader, BadMessageBody, Other }

    public enum TlsFailureReason { CertificateExpired, IncorrectNameInRemoteCertificate, LocalCertificateNotFound, Other, RemoteCertificateInvalidUsage, RemoteCertificateRevoked, RemoteDisconnected, TlsNegotiationFailure, UntrustedRemoteCertificate }

    /// <summary>Parses a SIP URI such as "sip:user@host;transport=tls".</summary>
    public class SipUriParser
    {
        public SipUriParser(string uri)
        {
            if (string.IsNullOrEmpty(uri))
            {
                throw new ArgumentException("The SIP URI must not be empty.", nameof(uri));
            }
            string rest = uri.Trim();
            int colon = rest.IndexOf(':');
            if (colon <= 0 || !(rest.StartsWith("sip:", StringComparison.OrdinalIgnoreCase) || rest.StartsWith("sips:", StringComparison.OrdinalIgnoreCase) || rest.StartsWith("tel:", StringComparison.OrdinalIgnoreCase)))
            {
                throw new MessageParsingException("'" + uri + "' is not a SIP URI.", ParsingFailureReason.BadHeader);
            }
            rest = rest.Substring(colon + 1);
            int parameters = rest.IndexOfAny(new[] { ';', '?' });
            UserAtHost = parameters < 0 ? rest : rest.Substring(0, parameters);
            if (UserAtHost.Length == 0)
            {
                throw new MessageParsingException("'" + uri + "' has no user or host.", ParsingFailureReason.BadHeader);
            }
        }

        public string UserAtHost { get; }
    }

    /// <summary>A SIP address.</summary>
    public class RealTimeAddress
    {
        public RealTimeAddress(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; }

        public override bool Equals(object obj) => obj is RealTimeAddress other && string.Equals(StandInServer.Normalize(Uri), StandInServer.Normalize(other.Uri), StringComparison.Ordinal);

        public override int GetHashCode() => StandInServer.Normalize(Uri)?.GetHashCode() ?? 0;

        public override string ToString() => Uri;
    }

    public class SignalingHeader
    {
        public SignalingHeader(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public string Value { get; }
    }

    public class ContentDescription
    {
        private readonly byte[] body;

        public ContentDescription(ContentType contentType, byte[] body)
        {
            ContentType = contentType ?? throw new ArgumentNullException(nameof(contentType));
            this.body = body;
        }

        public ContentType ContentType { get; }

        public virtual byte[] GetBody() => body == null ? null : (byte[])body.Clone();
    }

    /// <summary>The request a message arrived in.</summary>
    public class SipRequestData
    {
        private readonly byte[] body;
        private readonly ContentType contentType;

        internal SipRequestData(ContentType contentType, byte[] body, IEnumerable<SignalingHeader> headers)
        {
            this.contentType = contentType;
            this.body = body ?? new byte[0];
            SignalingHeaders = new ReadOnlyCollection<SignalingHeader>(new List<SignalingHeader>(headers ?? new SignalingHeader[0]));
        }

        public IEnumerable<SignalingHeader> SignalingHeaders { get; }

        public byte[] GetMessageBody() => (byte[])body.Clone();

        public string GetMessageBodyString()
        {
            Encoding encoding = Encoding.UTF8;
            if (!string.IsNullOrEmpty(contentType?.CharSet))
            {
                try { encoding = Encoding.GetEncoding(contentType.CharSet); } catch (ArgumentException) { }
            }
            return encoding.GetString(body);
        }
    }

    /// <summary>The final response to a request.</summary>
    public class SipResponseData
    {
        internal SipResponseData(int responseCode, string responseText, string requestUri = null)
        {
            ResponseCode = responseCode;
            ResponseText = responseText;
            RequestUri = requestUri;
            CSeq = 1;
            UserAgent = StandInServer.UserAgent;
        }

        public int CSeq { get; }
        public ContentType ContentType { get; internal set; }
        public string RequestUri { get; }
        public int ResponseCode { get; }
        public string ResponseText { get; }
        public string UserAgent { get; }
    }

    public class DiagnosticHeader
    {
        internal DiagnosticHeader(int errorCode, string reason, string source = null)
        {
            ErrorCode = errorCode;
            Reason = reason;
            Source = source ?? StandInServer.UserAgent;
        }

        public int ErrorCode { get; }
        public string Reason { get; }
        public string Source { get; }
        public string SubErrorWarning { get; internal set; }

        public string GetValue() => ErrorCode + ";reason=\"" + Reason + "\";source=\"" + Source + "\"";
    }

    public class StateChangedEventArgs<T> : EventArgs
    {
        public StateChangedEventArgs(T previousState, T state)
        {
            PreviousState = previousState;
            State = state;
        }

        public T PreviousState { get; }
        public T State { get; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        internal MessageReceivedEventArgs(string textBody)
        {
            TextBody = textBody;
        }

        public string TextBody { get; }
    }

    public class RegistrationStateChangedEventArgs : EventArgs
    {
        internal RegistrationStateChangedEventArgs(RegistrationState previousState, RegistrationState state, RegistrationTransitionReason reason)
        {
            PreviousState = previousState;
            State = state;
            Reason = reason;
        }

        public RegistrationState PreviousState { get; }
        public RegistrationState State { get; }
        public RegistrationTransitionReason Reason { get; }
    }

    /// <summary>The signaling endpoint under a collaboration endpoint.</summary>
    public class RealTimeEndpoint
    {
        /// <summary>Raised for out-of-dialog MESSAGE requests; the stand-in server sends none.</summary>
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>The globally routable URI of this endpoint instance.</summary>
        public string Gruu { get; } = "sip:standin@localhost;gruu;opaque=" + Guid.NewGuid().ToString("N");

        /// <summary>The session timer interval in seconds the endpoint asks for.</summary>
        public int DesiredSessionTimerInterval { get; set; } = 600;

        /// <summary>The smallest session timer interval in seconds the endpoint accepts.</summary>
        public int MinimumSessionTimerInterval { get; set; } = 90;

        /// <summary>The server the endpoint signals with.</summary>
        internal StandInServer Server { get; set; } = StandInServer.Current;
    }

    /// <summary>The registering signaling endpoint of a user endpoint.</summary>
    public class SipEndpoint : RealTimeEndpoint
    {
        private RegistrationState registrationState = RegistrationState.Unregistered;

        internal SipEndpoint()
        {
            Uuid = Guid.NewGuid().ToString();
        }

        public event EventHandler<RegistrationStateChangedEventArgs> RegistrationStateChanged;

        public string Uuid { get; }

        internal void SetRegistrationState(RegistrationState state, RegistrationTransitionReason reason)
        {
            RegistrationState previous = registrationState;
            registrationState = state;
            Server.Events.Raise(this, RegistrationStateChanged, new RegistrationStateChangedEventArgs(previous, state, reason));
        }
    }

    public class RealTimeConnection
    {
        public IPEndPoint LocalEndpoint { get; internal set; }
        public IPEndPoint RemoteEndpoint { get; internal set; }
        public string MatchingDomainName { get; internal set; }
        public string ProtocolName { get; internal set; }
        public X509Certificate RemoteCertificate { get; internal set; }
    }

    public class CollectionChangedEventArgs<T> : EventArgs
    {
        public CollectionChangedEventArgs(T item)
        {
            Item = item;
        }

        public T Item { get; }
    }

    /// <summary>Outgoing connections to one host; the stand-in server keeps none open.</summary>
    public class ConnectionPool
    {
        public event EventHandler<CollectionChangedEventArgs<RealTimeConnection>> ConnectionAdded;
        public event EventHandler<CollectionChangedEventArgs<RealTimeConnection>> ConnectionRemoved;

        public int Count => 0;
        public string HostName { get; internal set; }
        public int MaximumNumberOfConnections { get; internal set; } = 1;
        public int Port { get; internal set; }
        public string ProtocolName { get; internal set; } = "TLS";
    }

    /// <summary>The outgoing connections of a platform, pooled per host; the stand-in server needs none.</summary>
    public class RealTimeConnectionManager
    {
        public event EventHandler<CollectionChangedEventArgs<ConnectionPool>> ConnectionPoolAdded;
        public event EventHandler<CollectionChangedEventArgs<ConnectionPool>> ConnectionPoolRemoved;

        public bool DnsLoadBalancingDisabled { get; set; }
    }

    public class IncomingConnectionAddedEventArgs : EventArgs
    {
        public IncomingConnectionAddedEventArgs(RealTimeConnection item) { Item = item; }
        public RealTimeConnection Item { get; }
    }

    public class IncomingConnectionRemovedEventArgs : EventArgs
    {
        public IncomingConnectionRemovedEventArgs(RealTimeConnection item) { Item = item; }
        public RealTimeConnection Item { get; }
    }

    /// <summary>The listening connection manager of a server platform; no connection comes in to the stand-in.</summary>
    public class RealTimeServerConnectionManager : RealTimeConnectionManager
    {
        public event EventHandler<IncomingConnectionAddedEventArgs> IncomingConnectionAdded;
        public event EventHandler<IncomingConnectionRemovedEventArgs> IncomingConnectionRemoved;
        public event EventHandler<ErrorEventArgs> IncomingTlsNegotiationFailed;
    }

    // Exceptions. The order in which the adapter catches them fixes the hierarchy: TlsFailureException is caught after
    // ConnectionFailureException, so it does not derive from it here.
    [Serializable]
    public class RealTimeException : Exception
    {
        public RealTimeException() { }
        public RealTimeException(string message) : base(message) { }
        public RealTimeException(string message, Exception innerException) : base(message, innerException) { }
    }

    [Serializable]
    public class FailureResponseException : RealTimeException
    {
        public FailureResponseException(string message, SipResponseData responseData, DiagnosticHeader diagnosticInformation = null, Exception innerException = null)
            : base(message, innerException)
        {
            ResponseData = responseData;
            DiagnosticInformation = diagnosticInformation;
        }

        public SipResponseData ResponseData { get; }
        public DiagnosticHeader DiagnosticInformation { get; }

        /// <summary>A failure response with the given code, as the stand-in server answers it.</summary>
        internal static FailureResponseException For(int responseCode, string responseText, string requestUri = null)
        {
            return new FailureResponseException(
                "The operation failed with a final response of " + responseCode + " (" + responseText + ").",
                new SipResponseData(responseCode, responseText, requestUri),
                new DiagnosticHeader(responseCode, responseText));
        }
    }

    [Serializable]
    public class PublishSubscribeException : FailureResponseException
    {
        public PublishSubscribeException(string message, SipResponseData responseData, DiagnosticHeader diagnosticInformation = null, string faultCode = null)
            : base(message, responseData, diagnosticInformation)
        {
            FaultCode = faultCode;
        }

        public string FaultCode { get; }
    }

    [Serializable]
    public class RegisterException : FailureResponseException
    {
        public RegisterException(string message, SipResponseData responseData, DiagnosticHeader diagnosticInformation, RegistrationTransitionReason deregisterReason)
            : base(message, responseData, diagnosticInformation)
        {
            DeregisterReason = deregisterReason;
        }

        public RegistrationTransitionReason DeregisterReason { get; }
    }

    [Serializable]
    public class ServerPolicyException : FailureResponseException
    {
        public ServerPolicyException(string message, SipResponseData responseData, DiagnosticHeader diagnosticInformation, int warningCode, string warning, string warningAgent)
            : base(message, responseData, diagnosticInformation)
        {
            WarningCode = warningCode;
            Warning = warning;
            WarningAgent = warningAgent;
        }

        public string Warning { get; }
        public string WarningAgent { get; }
        public int WarningCode { get; }
    }

    [Serializable]
    public class AuthenticationException : RealTimeException
    {
        public AuthenticationException(string message, AuthenticationFailureReason failureReason, SipResponseData responseData = null, DiagnosticHeader diagnosticInformation = null)
            : base(message)
        {
            FailureReason = failureReason;
            ResponseData = responseData;
            DiagnosticInformation = diagnosticInformation;
        }

        public AuthenticationFailureReason FailureReason { get; }
        public SipResponseData ResponseData { get; }
        public DiagnosticHeader DiagnosticInformation { get; }
    }

    [Serializable]
    public class ConnectionFailureException : RealTimeException
    {
        public ConnectionFailureException(string message, Exception innerException = null) : base(message, innerException) { }
    }

    [Serializable]
    public class TlsFailureException : RealTimeException
    {
        public TlsFailureException(string message, TlsFailureReason failureReason, int errorCode = 0, X509Certificate remoteCertificate = null)
            : base(message)
        {
            FailureReason = failureReason;
            ErrorCode = errorCode;
            RemoteCertificate = remoteCertificate;
        }

        public int ErrorCode { get; }
        public TlsFailureReason FailureReason { get; }
        public X509Certificate RemoteCertificate { get; }
    }

    [Serializable]
    public class MessageParsingException : RealTimeException
    {
        public MessageParsingException(string message, ParsingFailureReason reason, int lineNumber = 0) : base(message)
        {
            Reason = reason;
            LineNumber = lineNumber;
        }

        public int LineNumber { get; }
        public ParsingFailureReason Reason { get; }
    }

    [Serializable]
    public class OperationFailureException : RealTimeException
    {
        public OperationFailureException(string message, OperationFailureReason failureReason = OperationFailureReason.InvalidSessionState, Exception innerException = null)
            : base(message, innerException)
        {
            FailureReason = failureReason;
        }

        public OperationFailureReason FailureReason { get; }
    }

    [Serializable]
    public class OperationTimeoutException : RealTimeException
    {
        public OperationTimeoutException(string message) : base(message) { }
    }
}

namespace Microsoft.Rtc.Internal.Sip
{
    /// <summary>A failure of the TLS layer under SIP.</summary>
    [Serializable]
    public class TLSException : Exception
    {
        public TLSException(string message) : base(message) { }
        public TLSException(string message, Exception innerException) : base(message, innerException) { }
    }
}
