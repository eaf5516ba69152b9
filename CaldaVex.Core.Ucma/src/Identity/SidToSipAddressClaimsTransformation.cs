namespace CaldaVex.Core.Ucma.Identity
{
    using System.Security.Claims;
    using CaldaVex.Core.Common.Identity;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.ActiveDirectory;

    /// <summary> A claims transformation that peforms a look up of Active Directory to get the user's SIP address, based on his/her Windows SID.</summary>
    internal sealed class SidToSipAddressClaimsTransformation : BaseActiveDirectorySipAddressLookUpClaimsTransformation
    {
        #region Class Methods
        #region Protected Class Methods
        /// <summary>Gets the value to be used as the search term when performing the look up against Active Directory.</summary>
        /// <param name="claimsIdentity">The claims identity containing the search term to use.</param>
        /// <returns>The search term to use.</returns>
        protected override string GetSearchTerm(ClaimsIdentity claimsIdentity)
        {
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));

            // Only the first SID claim is used; any further SID claims are ignored.
            return claimsIdentity.GetFirstClaimValue(System.IdentityModel.Claims.ClaimTypes.Sid);
        }

        /// <summary>Determines whether the given claims identity is transformable by the current claims transformation.</summary>
        /// <param name="claimsIdentity">The claims identity to check.</param>
        /// <returns><c>true</c> if the current claims transformation can transform the given claims identity; otherwise, <c>false</c>.</returns>
        protected override bool IsTransformable(ClaimsIdentity claimsIdentity)
        {
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));

            // The SID claim is added by the account-name-to-SID or UPN-to-SID steps that run
            // earlier in the pipeline.
            return claimsIdentity.HasClaim(System.IdentityModel.Claims.ClaimTypes.Sid);
        }
        #endregion

        #endregion
        #region Constructors
        /// <summary>
        /// The description "SID" appears in error messages and in the ToString output.
        /// </summary>
        public SidToSipAddressClaimsTransformation(IActiveDirectorySipAddressRetriever activeDirectorySipAddressRetriever) : base(activeDirectorySipAddressRetriever, "SID")
        {
        }
        #endregion
    }
}
