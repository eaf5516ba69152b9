using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Configuration
{
    /// <summary>
    /// An <see cref="ICertificate"/> over an <see cref="X509Certificate2"/>.
    /// </summary>
    public sealed class X509CertificateWrapper : ICertificate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="X509CertificateWrapper"/> class.
        /// </summary>
        /// <param name="certificate">The certificate.</param>
        public X509CertificateWrapper(X509Certificate2 certificate)
        {
            AssertionHelper.NotNull(certificate, nameof(certificate));

            X509Certificate = certificate;
        }

        /// <inheritdoc />
        public string Thumbprint => X509Certificate.Thumbprint;

        /// <inheritdoc />
        public string SubjectName => X509Certificate.Subject;

        /// <inheritdoc />
        public string IssuerName => X509Certificate.Issuer;

        /// <inheritdoc />
        public DateTimeOffset ExpirationDate => new DateTimeOffset(X509Certificate.NotAfter);

        /// <inheritdoc />
        public int KeyLength
        {
            get
            {
                using (RSA rsa = X509Certificate.GetRSAPublicKey())
                {
                    if (rsa != null)
                    {
                        return rsa.KeySize;
                    }
                }

                using (ECDsa ecdsa = X509Certificate.GetECDsaPublicKey())
                {
                    return ecdsa?.KeySize ?? 0;
                }
            }
        }

        /// <inheritdoc />
        public X509Certificate2 X509Certificate { get; }

        /// <inheritdoc />
        public bool Equals(ICertificate other)
        {
            return other != null && string.Equals(Thumbprint, other.Thumbprint, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ICertificate);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Thumbprint);
        }

        public override string ToString()
        {
            return string.Format("[Certificate: Subject='{0}', Issuer='{1}', Thumbprint='{2}', Expiration Date='{3:o}']", SubjectName, IssuerName, Thumbprint, ExpirationDate);
        }
    }
}
