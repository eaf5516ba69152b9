namespace CaldaVex.Core.Ucma.Runtime
{
    /// <summary>
    /// Specifies an error code provided by a failed initialization attempt.
    /// </summary>
    public enum PlatformInitializationFailureReason
    {
        /// <summary>
        /// The failure occured for reasons unrelated to well-known sources of errors.
        /// </summary>
        Other,

        /// <summary>
        /// The platform failed to use a private key associated to the specified certificate.
        /// </summary>
        /// <remarks>
        /// This can occur when the application is lacking permissions to access the private key with the requested access right.
        /// </remarks>
        CertificatePrivateKeyPermissions,

        /// <summary>
        /// The platform failed to initialize a certificate instance for the specified subject name.
        /// </summary>
        /// <remarks>
        /// This can occur when no matching certificate was found, or the local user did not have access to the store containing such certificate.
        /// </remarks>
        InvalidCertificateSubjectName,

        /// <summary>
        /// The port requested as the listen port is in use.
        /// </summary>
        ListenPortInUse
    }
}
