using System.Collections.Generic;
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Host.Data.Configuration
{
    /// <summary>
    /// A validation rule which validates that a certificate is not expired.
    /// </summary>
    internal sealed class CertificateMustNotBeExpiredValidationRule
        : IValidationRule<ICertificate, CertificateValidationErrorCode>
    {
        /// <summary>
        /// The time source is injected so the expiry check can run against a controlled clock
        /// rather than the real one.
        /// </summary>
        private readonly ITimestampProvider timestampProvider;

        /// <summary>
        /// Initialises a new instance of the <see cref="CertificateMustNotBeExpiredValidationRule"/> class.
        /// </summary>
        /// <param name="timestampProvider">The timestamp provider.</param>
        public CertificateMustNotBeExpiredValidationRule(
            ITimestampProvider timestampProvider)
        {
            AssertionHelper.NotNull(timestampProvider, nameof(timestampProvider));

            this.timestampProvider = timestampProvider;
        }

        /// <inheritdoc />
        public IEnumerable<ValidationError<CertificateValidationErrorCode>> Validate(ICertificate data)
        {
            // Validate is an iterator, so this null check runs only when the result is first
            // enumerated, not when Validate is called.
            AssertionHelper.NotNull(data, nameof(data));

            // Yields at most one Expired error. A certificate that has not expired yields an empty
            // sequence.
            if (!CertificateValidationUtilities.HasNotExpired(data, this.timestampProvider))
            {
                yield return new ValidationError<CertificateValidationErrorCode>(
                    CertificateValidationErrorCode.Expired,
                    "The certificate has expired.");
            }
        }
    }
}
