using System.IdentityModel;
using System.Security.Claims;
using System.Threading.Tasks;
using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Runtime;
using ClaimTypes = System.IdentityModel.Claims.ClaimTypes;

namespace CaldaVex.Core.Ucma.Identity
{
    /// <summary>
    /// Authenticates a standard Active Directory account name/domain pair and attempts to add the required
    /// Active Directory claims.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This claims transformation will take claims with the following types:
    /// </para>
    /// <list type="number">
    /// <item>AccountNameClaimType</item>
    /// <item>WindowsDomainClaimType</item>
    /// <item>PasswordClaimType</item>
    /// </list>
    /// <para>
    /// The third property, <see cref="PasswordClaimType"/> is the password to authenticate against the account name
    /// and domain pair.
    /// </para>
    /// </remarks>
    // Does not need to be externally accessible.
    internal sealed class AccountNameAuthenticationClaimsTransformation : BaseAuthenticatingClaimsTransformation
    {
        /// <summary>
        /// This claim-type URI must match the one used by AccountNameToSidClaimsTransformation,
        /// because both read the same domain claim.
        /// </summary>
        private const string WindowsDomainClaimType = "http://schemas.zalvono.com/identity/claims/windowsdomain";

        private const string PasswordClaimType = "http://schemas.zalvono.com/identity/claims/password";

        /// <summary>
        /// Creates an instance of a <see cref="AccountNameAuthenticationClaimsTransformation"/>.
        /// </summary>
        /// <param name="authenticationManager">The authentication manager to use.</param>
        public AccountNameAuthenticationClaimsTransformation(IAuthenticationManager authenticationManager)
            : base(authenticationManager)
        {
            // All work is done in base constructor
        }

        /// <summary>
        /// Override of <see cref="object.ToString"/>.
        /// </summary>
        public override string ToString()
        {
            return $"[Account Name Authentication Claims Transformation: Authentication Manager='{AuthenticationManager}']";
        }

        /// <summary>
        /// Returns a value indicating if the given <see cref="ClaimsIdentity"/> can be transformed by this transformation.
        /// </summary>
        protected override bool IsTransformable(ClaimsIdentity claimsIdentity)
        {
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));

            // The password claim is not checked here. An identity without one is still accepted as
            // transformable and then fails in DoAuthenticateAsync with RequiredClaimMissing.
            return base.IsTransformable(claimsIdentity)
                && claimsIdentity.HasClaim(WindowsDomainClaimType)
                && claimsIdentity.HasClaim(System.IdentityModel.Claims.ClaimTypes.Name);
        }

        /// <summary>
        /// Authenticates the given <see cref="ClaimsIdentity"/>.
        /// </summary>
        /// <param name="claimsIdentity">The claims identity to authenticate.</param>
        /// <exception cref="ClaimsTransformationException">If the function fails to authenticate the
        /// provided <see cref="ClaimsIdentity"/>.</exception>
        protected override async Task DoAuthenticateAsync(ClaimsIdentity claimsIdentity)
        {
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));

            string domain = claimsIdentity.GetFirstClaimValue(WindowsDomainClaimType);
            string accountName = claimsIdentity.GetFirstClaimValue(System.IdentityModel.Claims.ClaimTypes.Name);
            string password = claimsIdentity.GetFirstClaimValue(PasswordClaimType);

            // Each claim is checked for both null and empty values. A claim that is present but
            // has an empty value is treated the same as a missing claim.
            if (string.IsNullOrEmpty(domain)
                || string.IsNullOrEmpty(accountName)
                || string.IsNullOrEmpty(password))
            {
                string message = "Cannot authenticate claims identity as an account name and domain pair as not all"
                    + " required claims have values.";

                throw new ClaimsTransformationException(
                    message,
                    null,
                    ClaimsTransformationFailureReason.RequiredClaimMissing);
            }

            // Note: Local AD authentication is sufficient.
            if (!await AuthenticationManager.ValidateCredentialsAsync(domain, accountName, password))
            {
                // A false result from the authentication manager becomes AuthenticationFailed,
                // which keeps it distinct from missing claims.
                string message = "Cannot authenticate claims identity as an account name and domain pair as the"
                    + " credentials are invalid.";

                throw new ClaimsTransformationException(
                    message,
                    null,
                    ClaimsTransformationFailureReason.AuthenticationFailed);
            }
        }
    }
}
