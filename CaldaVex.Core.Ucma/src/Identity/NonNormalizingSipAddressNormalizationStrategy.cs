namespace CaldaVex.Core.Ucma.Identity
{
    using System;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Common.Runtime;

    /// <summary> A SIP address normalization strategy that does not normalize SIP addresses but does ensure that the SIP addresses are valid.</summary>
    internal sealed class NonNormalizingSipAddressNormalizationStrategy : ISipAddressNormalizationStrategy
    {
        #region Instance Methods
        #region Public Instance Methods

        /// <summary>Normalizes the given SIP addresses.</summary>
        /// <param name="sipAddress">The SIP address to normalize.</param>
        /// <returns>The normalized SIP address.</returns>
        public Uri NormalizeSipAddress(Uri sipAddress)
        {
            AssertionHelper.NotNull(sipAddress, nameof(sipAddress));

            try
            {
                // The result of normalization is discarded; the call is made only so invalid
                // addresses fail with an ArgumentException.
                ChatIdHelper.NormalizeAndValidate(sipAddress.AbsoluteUri, ChatType.Private);
            }
            catch (ArgumentException e)
            {
                throw new ArgumentException($"Cannot create normalized SIP address as the SIP address '{sipAddress}' does not represent a valid SIP address.", nameof(sipAddress), e);
            }

            // The caller's URI is returned unchanged, even though validation normalized a copy of
            // it.
            return sipAddress;
        }

        /// <summary>Normalizes the given SIP addresses.</summary>
        /// <param name="sipAddress">The SIP address to normalize.</param>
        /// <returns>The normalized SIP address.</returns>
        public Uri NormalizeSipAddress(string sipAddress)
        {
            AssertionHelper.NotNullOrEmpty(sipAddress, nameof(sipAddress));

            try
            {
                ChatIdHelper.NormalizeAndValidate(sipAddress, ChatType.Private);
            }
            catch (ArgumentException e)
            {
                throw new ArgumentException($"Cannot create normalized SIP address as the SIP address '{sipAddress}' does not represent a valid SIP address.", nameof(sipAddress), e);
            }

            // The original string is returned as a URI, so addresses that differ only in form
            // still compare as different.
            return new Uri(sipAddress);
        }
        #endregion
        #endregion

        #region Conversions
        /// <summary>Returns a <see cref="string" /> that represents the current <see cref="object" />.</summary>
        /// <returns>A <see cref="string" /> that represents the current <see cref="object" />.</returns>
        public override string ToString()
        {
            return "[Non-normalizing SIP Address Normalization Strategy]";
        }
        #endregion
    }
}
