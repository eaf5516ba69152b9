using System.IdentityModel;
using System.Security.Claims;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Runtime;
using ClaimTypes = System.IdentityModel.Claims.ClaimTypes;

namespace CaldaVex.Core.Ucma.Identity
{
    /// <summary>
    /// Transforms an Active Directory account name/domain pair into a SID claims.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This claims transformation will take claims with the following types:
    /// </para>
    /// <list type="number">
    /// <item>AccountNameClaimType</item>
    /// <item>WindowsDomainClaimType</item>
    /// </list>
    /// </remarks>
    internal sealed class AccountNameToSidClaimsTransformation : BaseClaimsTransformation
    {
        private const string WindowsDomainClaimType = "http://schemas.zalvono.com/identity/claims/windowsdomain";

        private readonly ISidProvider sidProvider;

        /// <summary>
        /// Creates an instance of a <see cref="AccountNameToSidClaimsTransformation"/>.
        /// </summary>
        /// <param name="sidProvider">The SID provider to use to resolve SID claims.</param>
        public AccountNameToSidClaimsTransformation(
            ISidProvider sidProvider)
        {
            AssertionHelper.NotNull(sidProvider, nameof(sidProvider));

            this.sidProvider = sidProvider;
        }

        /// <summary>
        /// Override of <see cref="object.ToString"/>.
        /// </summary>
        public override string ToString()
        {
            return $"[Account Name To SID Claims Transformation: SID Provider='{sidProvider}']";
        }

        /// <summary>
        /// Returns a value indicating if the given <see cref="ClaimsIdentity"/> can be transformed by this transformation.
        /// </summary>
        protected override bool IsTransformable(ClaimsIdentity claimsIdentity)
        {
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));

            // Only the presence of the claims is checked here. Empty values are caught later in
            // DoClaimsTransformationAsync.
            return claimsIdentity.HasClaim(System.IdentityModel.Claims.ClaimTypes.Name)
                && claimsIdentity.HasClaim(WindowsDomainClaimType);
        }

        /// <summary>
        /// Performs the claims transformation function.
        /// </summary>
        /// <param name="claimsIdentity">The claims identity to transform.</param>
        /// <returns>A <see cref="ClaimsIdentity"/> that has been transformed.</returns>
        /// <exception cref="ClaimsTransformationException">If the function fails to apply the required claims
        /// transformation to the given <see cref="ClaimsIdentity"/>.</exception>
        protected override async Task<ClaimsIdentity> DoClaimsTransformationAsync(ClaimsIdentity claimsIdentity)
        {
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));

            string accountName = claimsIdentity.GetFirstClaimValue(System.IdentityModel.Claims.ClaimTypes.Name);
            string domain = claimsIdentity.GetFirstClaimValue(WindowsDomainClaimType);

            if (string.IsNullOrEmpty(accountName)
                || string.IsNullOrEmpty(domain))
            {
                string message = "Cannot get resolve the SID for the given account and domain pair as not all required"
                    + " claims have values.";

                throw new ClaimsTransformationException(
                    message,
                    null,
                    ClaimsTransformationFailureReason.RequiredClaimMissing);
            }

            try
            {
                // The provider takes the domain first and the account name second. Swapping them
                // would look up the wrong account.
                string sid = await sidProvider.GetSidAsync(domain, accountName);
                // The SID claim goes through ReplaceClaims rather than being appended, so that
                // applying the transformation again does not leave two SID claims.
                var newClaims = claimsIdentity.Claims.ReplaceClaims(new Claim(System.IdentityModel.Claims.ClaimTypes.Sid, sid));

                // A new identity is returned with the original authentication type, and the input
                // identity is not changed.
                return new ClaimsIdentity(newClaims, claimsIdentity.AuthenticationType);
            }
            catch (WindowsAccountResolutionException ex)
            {
                // Only a nonexistent account maps to ResourceNotFound. Every other resolution
                // failure reason is reported as AuthenticationFailed.
                var failureReason = ex.FailureReason == WindowsAccountResolutionFailureReason.AccountDoesNotExist
                    ? ClaimsTransformationFailureReason.ResourceNotFound
                    : ClaimsTransformationFailureReason.AuthenticationFailed;

                string message = "Could not resolve the SID of the given account and domain pair. See the inner"
                    + " exception for details.";

                throw new ClaimsTransformationException(message, ex, failureReason);
            }
        }
    }
}
