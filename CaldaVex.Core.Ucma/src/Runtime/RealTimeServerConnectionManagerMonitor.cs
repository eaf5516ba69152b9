/*
 * Logs inbound connections on a server-side collaboration platform: added and removed connections
 * at Info level, and failed TLS negotiations at Error level. The constructor attaches three
 * handlers to the platform's connection manager, treated as the server manager type, and Dispose
 * detaches the same three after the base cleanup, so the handlers live as long as the monitor.
 * Connection messages describe the remote endpoint, certificate and protocol through two static
 * formatters. The added and TLS handlers also report the platform's trusted domains through the
 * inherited CollaborationPlatform, which is why only the removal handler can be static.
 */
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.Ucma.Runtime
{
    [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "A group chat is bound to its hosting collaboration platform and so the generic type parameter reflects this.")]
    [SuppressMessage("ReSharper", "ConvertPropertyToExpressionBody")]
    internal sealed class RealTimeServerConnectionManagerMonitor<TLocalEndpoint, TGroupChatEndpoint> :
        RealTimeConnectionManagerMonitor<TLocalEndpoint, TGroupChatEndpoint>
        where TLocalEndpoint : class, IWrappedGroupChatProducingLocalEndpoint<TGroupChatEndpoint>
        where TGroupChatEndpoint : class, IWrappedGroupChatEndpoint
    {
        /// <summary>
        /// The unchecked cast is needed because this value is larger than int.MaxValue; it keeps
        /// the same 32 bits as a negative int so it can be compared directly with the int ErrorCode
        /// of a TLS failure.
        /// </summary>
        private const int CertificateNameMismatchErrorCode = unchecked((int)0x800B010F); // Defined as 'CERT_E_CN_NO_MATCH'.
        
        /// <summary>
        /// For any other manager type the as cast yields null, so subscribing only works when the
        /// platform's manager is the server kind that AssertCorrectConnectionManagerType requires.
        /// </summary>
        public RealTimeServerConnectionManagerMonitor(
            IWrappedCollaborationPlatform<TLocalEndpoint, TGroupChatEndpoint> collaborationPlatform)
            : base(collaborationPlatform)
        {
            var realTimeServerConnectionManager = collaborationPlatform.ConnectionManager as IWrappedRealTimeServerConnectionManager;
            realTimeServerConnectionManager.IncomingConnectionAdded += OnIncomingConnectionAdded;
            realTimeServerConnectionManager.IncomingConnectionRemoved += OnIncomingConnectionRemoved;
            realTimeServerConnectionManager.IncomingTlsNegotiationFailed += OnIncomingTlsNegotiationFailed;
        }

        /// <summary>
        /// Base disposal runs first and the handlers are detached afterwards. The manager is looked
        /// up again through CollaborationPlatform, so it has to be the same instance the
        /// constructor subscribed to, or the removals match nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            var realTimeServerConnectionManager = CollaborationPlatform.ConnectionManager as IWrappedRealTimeServerConnectionManager;
            realTimeServerConnectionManager.IncomingConnectionAdded -= OnIncomingConnectionAdded;
            realTimeServerConnectionManager.IncomingConnectionRemoved -= OnIncomingConnectionRemoved;
            realTimeServerConnectionManager.IncomingTlsNegotiationFailed -= OnIncomingTlsNegotiationFailed;
        }

        /// <summary>
        /// Rejects any manager that is not the server kind with an ArgumentException whose message
        /// names the actual runtime type.
        /// </summary>
        protected override void AssertCorrectConnectionManagerType(
            IWrappedRealTimeConnectionManager realTimeConnectionManager)
        {
            if (!(realTimeConnectionManager is IWrappedRealTimeServerConnectionManager))
   {
                throw new ArgumentException(
                    string.Format(
                        "Cannot initialize real time server connection monitor as the given platform real time manager is of type '{0}'.",
                        realTimeConnectionManager.GetType()));
            }
        }

        private static string FormatIpEndPoint(IPEndPoint endPoint)
        {
            AssertionHelper.NotNull(endPoint, "endPoint");
            return string.Format("[Address='{0}', Port='{1}']", endPoint.Address, endPoint.Port);
        }

        private static string FormatCertificate(X509Certificate certificate)
        {
            AssertionHelper.NotNull(certificate, "certificate");
            return "[Subject='" + certificate.Subject + "', Issuer='" + certificate.Issuer
                   + "', Expires='" + certificate.GetExpirationDateString() + "']";
        }

        /// <summary>
        /// Static because it reads only the event arguments. Unlike the added handler, it does not
        /// report a matching domain or the trusted-domain list.
        /// </summary>
        private static void OnIncomingConnectionRemoved(
            object sender,
            WrappedIncomingConnectionRemovedEventArgs incomingConnectionRemovedEventArgs)
        {
            var removedIncomingRealTimeConnection = incomingConnectionRemovedEventArgs.Item;
            Logger.Info("An inbound collaboration platform connection has been removed from remote endpoint '{0}' "
                        + "with remote certificate '{1}', and protocol '{2}'.",
                        FormatIpEndPoint(removedIncomingRealTimeConnection.RemoteEndpoint),
                        removedIncomingRealTimeConnection.RemoteCertificate == null
                            ? "<none>" : FormatCertificate(removedIncomingRealTimeConnection.RemoteCertificate),
                        removedIncomingRealTimeConnection.ProtocolName);
        }

        /// <summary>
        /// Picks one of three messages. A non-TLS exception is logged as is, with the allowed
        /// domains. A certificate name mismatch gets a hint about the whitelist. Any other TLS
        /// failure is logged with its reason, code and certificate details.
        /// </summary>
        private void OnIncomingTlsNegotiationFailed(object sender, ErrorEventArgs errorEventArgs)
        {
            var wrappedTlsFailureException = errorEventArgs.GetException() as WrappedTlsFailureException;
            if (wrappedTlsFailureException == null)
            {
                Logger.Error("An inbound connection has been rejected by the collaboration platform as TLS negotiation failed."
                             + " See the exception for details. The allowed domains are '{0}'.",
                             errorEventArgs.GetException(), FormatTrustedDomains(CollaborationPlatform.GetTrustedDomains()));
            }
            else if (wrappedTlsFailureException.FailureReason == WrappedTlsFailureReason.IncorrectNameInRemoteCertificate
                     || wrappedTlsFailureException.ErrorCode == CertificateNameMismatchErrorCode)
            {
                // A mismatch is recognised by either the failure reason or the raw error code, so
                // a failure that sets only one of them still gets the whitelist hint. The
                // exception goes first and is followed by the placeholder values, so '{0}' is
                // FailureReason and '{5}' is the trusted-domain list.
                Logger.Error("An inbound connection has been rejected by the collaboration platform as TLS negotiation failed with reason '{0}'"
                             + " and error code '{1}'. See the exception for details. This is likely because the subject of the remote certificate"
                             + " '[Subject='{2}', Issuer='{3}', Expires='{4}']' is not in the allowed domains whitelist '{5}'.",
                             wrappedTlsFailureException, wrappedTlsFailureException.FailureReason, wrappedTlsFailureException.ErrorCode,
                             wrappedTlsFailureException.RemoteCertificateSubject, wrappedTlsFailureException.RemoteCertificateIssuer,
                             wrappedTlsFailureException.RemoteCertificateExpirationDate,
                             FormatTrustedDomains(CollaborationPlatform.GetTrustedDomains()));
            }
            else
            {
                // Carries the same certificate details as the mismatch branch but gives no cause,
                // since the reason is not a name mismatch.
                Logger.Error("An inbound connection has been rejected by the collaboration platform as TLS negotiation failed with reason '{0}',"
                             + " error code '{1}' and remote certificate '[Subject='{2}', Issuer='{3}', Expires='{4}']'. See the exception for details."
                             + " The allowed domains are '{5}'.",
                             wrappedTlsFailureException, wrappedTlsFailureException.FailureReason, wrappedTlsFailureException.ErrorCode,
                             wrappedTlsFailureException.RemoteCertificateSubject, wrappedTlsFailureException.RemoteCertificateIssuer,
                             wrappedTlsFailureException.RemoteCertificateExpirationDate,
                             FormatTrustedDomains(CollaborationPlatform.GetTrustedDomains()));
            }
        }

        private void OnIncomingConnectionAdded(
            object sender, WrappedIncomingConnectionAddedEventArgs incomingConnectionAddedEventArgs)
        {
            var addedIncomingRealTimeConnection = incomingConnectionAddedEventArgs.Item;
            Logger.Info("An inbound collaboration platform connection has been added from remote endpoint '{0}' "
                        + "with remote certificate '{1}', protocol '{2}' and matching domain name '{3}' from "
                        + "total allowed domains '{4}'.",
                        FormatIpEndPoint(addedIncomingRealTimeConnection.RemoteEndpoint),
                        addedIncomingRealTimeConnection.RemoteCertificate == null
                            ? "<none>" : FormatCertificate(addedIncomingRealTimeConnection.RemoteCertificate),
                        addedIncomingRealTimeConnection.ProtocolName,
                        addedIncomingRealTimeConnection.MatchingDomainName ?? "<none>",
                        FormatTrustedDomains(CollaborationPlatform.GetTrustedDomains()));
        }
    }
}
