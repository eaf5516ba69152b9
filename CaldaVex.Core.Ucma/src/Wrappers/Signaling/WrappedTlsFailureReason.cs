namespace CaldaVex.Core.Ucma.Wrappers.Signaling
{
    /// <summary>
    /// Specifies the source of a <see cref="WrappedSipTransportType.Tls"/> failure reason.
    /// </summary>
    public enum WrappedTlsFailureReason
    {
        /// <summary>
        /// The certificate has expired.
        /// </summary>
        CertificateExpired,

        IncorrectNameInRemoteCertificate,

        LocalCertificateNotFound,

        /// <summary>
        /// Any cause not listed here.
        /// </summary>
        Other,

        RemoteCertificateInvalidUsage,

        RemoteCertificateRevoked,

        RemoteDisconnected,

        /// <summary>
        /// The handshake failed.
        /// </summary>
        TlsNegotiationFailure,

        UntrustedRemoteCertificate
    }
}
