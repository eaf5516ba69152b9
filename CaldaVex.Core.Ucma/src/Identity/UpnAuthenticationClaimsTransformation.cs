namespace CaldaVex.Core.Ucma.Identity
{
    using System.Security.Claims;
    using System.Threading.Tasks;
    using CaldaVex.Core.Common.ActiveDirectory;
    using CaldaVex.Core.Common.Identity;
    using CaldaVex.Core.Common.Runtime;

    /// <summary> An authentication claims transformation that validates claims identities against Active Directory where one of the identity claims is a UPN.</summary>
    internal sealed class UpnAuthenticationClaimsTransformation : BaseAuthenticatingClaimsTransformation
    {
        #region Constructors
        public UpnAuthenticationClaimsTransformation(IAuthenticationManager authenticationManager) : base(authenticationManager)
        {
        }
        #endregion

        #region Class Methods
        #region Conversions
        /// <summary>Returns a <see cref="string" /> that represents the current <see cref="object" />.</summary>
        /// <returns>A <see cref="string" /> that represents the current <see cref="object" />.</returns>
        public override string ToString()
        {
            return $"[UPN Authentication Claims Transformation: Authentication Manager='{AuthenticationManager}']";
        }
        #endregion

        #region Protected Class Methods
        /// <summary>Determines whether the given claims identity is transformable by the current claims transformation.</summary>
        /// <param name="claimsIdentity">The claims identity to check.</param>
        /// <returns><c>true</c> if the current claims transformation can transform the given claims identity; otherwise, <c>false</c>.</returns>
        protected override bool IsTransformable(ClaimsIdentity claimsIdentity)
        {
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));

            // A UPN claim is required on top of the base checks, which separates this step from
            // the account name authenticator.
            return base.IsTransformable(claimsIdentity) && claimsIdentity.HasClaim(System.IdentityModel.Claims.ClaimTypes.Upn);
        }

        /// <summary>Performs the logic to authenticate the given claims identity.</summary>
        /// <param name="claimsIdentity">The claims identity to authenticate.</param>
        /// <returns>A task that will complete once the given claims identity has been authenticated.</returns>
        protected override async Task DoAuthenticateAsync(ClaimsIdentity claimsIdentity)
        {
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));

            string userPrincipalName = claimsIdentity.GetFirstClaimValue(System.IdentityModel.Claims.ClaimTypes.Upn);
            string password          = claimsIdentity.GetFirstClaimValue("http://schemas.zalvono.com/identity/claims/password");

            // An empty UPN or password is rejected before the authentication manager is called,
            // with InvalidClaimValue rather than InvalidCredentials.
            if (string.IsNullOrEmpty(userPrincipalName) || string.IsNullOrEmpty(password))
            {
                throw new ClaimsTransformationException("Cannot authenticate claims identity as a UPN as not all required claims have values.", null, ClaimsTransformationFailureReason.InvalidClaimValue);
            }

            // A false result means the credentials were refused; directory faults come back as
            // exceptions and are mapped by the base class.
            bool hasAuthenticated = await AuthenticationManager.ValidateCredentialsAsync(userPrincipalName, password);

            if (!hasAuthenticated)
            {
                throw new ClaimsTransformationException("Cannot authenticate claims identity as a UPN as the credentials are invalid.", null, ClaimsTransformationFailureReason.InvalidCredentials);
            }
        }
        #endregion

        #endregion
    }
}
