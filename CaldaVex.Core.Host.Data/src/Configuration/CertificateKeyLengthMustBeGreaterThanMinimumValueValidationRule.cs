using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Host.Data.Configuration
{
    /// <summary>
    /// A validation rule which validates that a certificate's key length is greater than or equal to a minimum value.
    /// </summary>
    internal sealed class CertificateKeyLengthMustBeGreaterThanMinimumValueValidationRule
        : IValidationRule<ICertificate, CertificateValidationErrorCode>
    {
        /// <summary>
        /// This is checked as a minimum the key length must reach, not a value it must exceed.
        /// </summary>
        private readonly int minimumKeyLength;

        /// <summary>
        /// Initialises a new instance of the <see cref="CertificateKeyLengthMustBeGreaterThanMinimumValueValidationRule"/> class.
        /// </summary>
        /// <param name="minimumKeyLength">The mininum required key length.</param>
        public CertificateKeyLengthMustBeGreaterThanMinimumValueValidationRule(
            Int32 minimumKeyLength)
        {
            // Only positive values are accepted, so zero or a negative minimum fails at
            // construction rather than at validation.
            AssertionHelper.InRange(1, Int32.MaxValue, minimumKeyLength, nameof(minimumKeyLength));

            this.minimumKeyLength = minimumKeyLength;
        }

        /// <inheritdoc />
        public IEnumerable<ValidationError<CertificateValidationErrorCode>> Validate(ICertificate data)
        {
            // The null check is deferred until enumeration because Validate is an iterator.
            AssertionHelper.NotNull(data, nameof(data));

            if (!CertificateValidationUtilities.HasKeyWithMinimumKeyLength(data, this.minimumKeyLength))
            {
                // The message includes both the actual and the required length. For a key of 1024
                // against a minimum of 2048, it reports '1024' and '2048'.
                yield return new ValidationError<CertificateValidationErrorCode>(
                    CertificateValidationErrorCode.InvalidKeyLength,
                    $"The certificate's key length '{data.KeyLength}' is less than the minimum required value '{this.minimumKeyLength}'.");
            }
        }

        /// <summary>
        /// Shows the configured minimum so that rule lists printed in diagnostics can be told
        /// apart.
        /// </summary>
        public override String ToString()
        {
            return $"[Certificate Key Length Must Be Greater Than Minimum Value Validation Rule: Minimum Key Length={this.minimumKeyLength}]";
        }
    }
}
