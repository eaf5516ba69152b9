namespace CaldaVex.Core.Ucma.Identity
{
    using System;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Common.Runtime;

    /// <summary> A SIP address normalization strategy that normalizes SIP addresses into a canonical format.</summary>
    internal sealed class NormalizingSipAddressNormalizationStrategy : ISipAddressNormalizationStrategy
    {
        #region Instance Methods
        #region Public Instance Methods

        /// <summary>Normalizes the given SIP addresses.</summary>
        /// <param name="sipAddress">The SIP address to normalize.</param>
        /// <returns>The normalized SIP address.</returns>
        public Uri NormalizeSipAddress(Uri sipAddress)
        {
            AssertionHelper.NotNull(sipAddress, nameof(sipAddress));

            // Validation is left to the helper; exceptions it throws are not wrapped here.
            return ChatIdHelper.CreateNormalizedUri(sipAddress.AbsoluteUri, ChatType.Private);
        }

        /// <summary>Normalizes the given SIP addresses.</summary>
        /// <param name="sipAddress">The SIP address to normalize.</param>
        /// <returns>The normalized SIP address.</returns>
        public Uri NormalizeSipAddress(string sipAddress)
        {
            AssertionHelper.NotNullOrEmpty(sipAddress, nameof(sipAddress));

            // Unlike the non-normalizing strategy, this returns the canonical form instead of the
            // caller's value.
            return ChatIdHelper.CreateNormalizedUri(sipAddress, ChatType.Private);
        }
        #endregion
        #endregion

        #region Conversions
        /// <summary>Returns a <see cref="string" /> that represents the current <see cref="object" />.</summary>
        /// <returns>A <see cref="string" /> that represents the current <see cref="object" />.</returns>
        public override string ToString()
        {
            return "[Normalizing SIP Address Normalization Strategy]";
        }
        #endregion
    }
}
