using System;
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.Common.Configuration
{
    /// <summary>
    /// An X.509 certificate; two certificates are equal when their thumbprints are.
    /// </summary>
    public interface ICertificate : IEquatable<ICertificate>
    {
        /// <summary>
        /// Gets the thumbprint as upper-case hex digits without separators.
        /// </summary>
        string Thumbprint { get; }

        /// <summary>
        /// Gets the distinguished name of the subject.
        /// </summary>
        string SubjectName { get; }

        /// <summary>
        /// Gets the distinguished name of the issuer.
        /// </summary>
        string IssuerName { get; }

        /// <summary>
        /// Gets the time after which the certificate is no longer valid.
        /// </summary>
        DateTimeOffset ExpirationDate { get; }

        /// <summary>
        /// Gets the size of the public key in bits; 0 when the key algorithm is not known.
        /// </summary>
        int KeyLength { get; }

        /// <summary>
        /// Gets the certificate itself.
        /// </summary>
        X509Certificate2 X509Certificate { get; }
    }
}
