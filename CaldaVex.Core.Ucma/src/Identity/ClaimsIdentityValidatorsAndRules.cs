namespace CaldaVex.Core.Ucma.Identity
{
    using System.Collections.Generic;
    using System.Security.Claims;
    using CaldaVex.Core.Common.Identity;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Runtime.Validation;

    /// <summary> A validator for claims identities that are used for authentication with a local authentication challenger.</summary>
    internal sealed class LocalAuthenticationClaimsIdentityValidator : DataValidator<ClaimsIdentity, ClaimsIdentityValidationErrorCode>
    {
        #region Constructors
        /// <summary>
        /// Rules are produced lazily by an iterator, and the order determines the order in which
        /// errors are reported.
        /// </summary>
        public LocalAuthenticationClaimsIdentityValidator() : base(GetValidationRules())
        {
        }
        #endregion

        #region Methods
        private static IEnumerable<IValidationRule<ClaimsIdentity, ClaimsIdentityValidationErrorCode>> GetValidationRules()
        {
            // The identity must already be authenticated, because this validator has no way to
            // check a password.
            yield return new ClaimsIdentityMustBeAuthenticatedValidationRule();
            yield return new ClaimsIdentityMustHaveSipAddressClaimValidationRule();
            // Note: We can't validate a password here as we don't have access to the authentication manager at any point where we are validating the claims identity.
        }
        #endregion

        #region Conversions
        /// <summary>Returns a <see cref="string" /> that represents the current <see cref="object" />.</summary>
        /// <returns>A <see cref="string" /> that represents the current <see cref="object" />.</returns>
        public override string ToString()
        {
            return "[Local Authentication Claims Identity Validator]";
        }
        #endregion
    }

    /// <summary> A validator for claims identities that are used for authentication with a remote authentication challenger.</summary>
    internal sealed class RemoteAuthenticationClaimsIdentityValidator : DataValidator<ClaimsIdentity, ClaimsIdentityValidationErrorCode>
    {
        #region Constructors
        public RemoteAuthenticationClaimsIdentityValidator() : base(GetValidationRules())
        {
        }
        #endregion

        #region Methods
        private static IEnumerable<IValidationRule<ClaimsIdentity, ClaimsIdentityValidationErrorCode>> GetValidationRules()
        {
            // An authentication check is not included here, since remote authentication itself
            // establishes the identity from the UPN and password.
            yield return new ClaimsIdentityMustHaveSipAddressClaimValidationRule();
            yield return new ClaimsIdentityMustHavePasswordClaimValidationRule();
            // This rule is satisfied either by a UPN claim or by both the account name and Windows
            // domain claims.
            yield return new ClaimsIdentityMustHaveWindowsAccountClaimsValidationRule();
            // Note: We don't actually care if the identity is authenticated here as the purpose of performing remote authentication is to authenticate and all we need are the UPN and password credentials.
        }
        #endregion

        #region Conversions
        /// <summary>Returns a <see cref="string" /> that represents the current <see cref="object" />.</summary>
        /// <returns>A <see cref="string" /> that represents the current <see cref="object" />.</returns>
        public override string ToString()
        {
            return "[Remote Authentication Claims Identity Validator]";
        }
        #endregion
    }

    /// <summary> Validation rule for checking that a claims identity has been authenticated.</summary>
    internal sealed class ClaimsIdentityMustBeAuthenticatedValidationRule : IValidationRule<ClaimsIdentity, ClaimsIdentityValidationErrorCode>
    {
        #region Properties
        #region Private Properties

        /// <summary>
        /// A single shared error instance is returned on every failure; this is only sound as long
        /// as ValidationError cannot be modified.
        /// </summary>
        private static ValidationError<ClaimsIdentityValidationErrorCode> ValidationError { get; } = new ValidationError<ClaimsIdentityValidationErrorCode>(ClaimsIdentityValidationErrorCode.NotAuthenticated, "The given claims identity has not been authenticated.");
        #endregion
        #endregion

        #region Methods
        #region Public Methods

        /// <summary>Validates the given data item.</summary>
        /// <param name="data">The data to validate.</param>
        /// <returns>A collection of validation errors detailing the validation rules that the data item failed, or an empty collection if the data item passes all validation rules.</returns>
        public IEnumerable<ValidationError<ClaimsIdentityValidationErrorCode>> Validate(ClaimsIdentity data)
        {
            AssertionHelper.NotNull(data, nameof(data));

            // Yields at most one error; an empty sequence means the rule passed.
            if (!data.IsAuthenticated)
            {
                yield return ValidationError;
            }
        }
        #endregion
        #endregion
    }

    /// <summary> Validation rule for checking that a claims identity has a password claim.</summary>
    internal sealed class ClaimsIdentityMustHavePasswordClaimValidationRule : IValidationRule<ClaimsIdentity, ClaimsIdentityValidationErrorCode>
    {
        #region Properties
        #region Private Properties

        private static ValidationError<ClaimsIdentityValidationErrorCode> ValidationError { get; } = new ValidationError<ClaimsIdentityValidationErrorCode>(ClaimsIdentityValidationErrorCode.MissingPasswordClaim, "The given claims identity does not have a password claim.");
        #endregion
        #endregion

        #region Methods
        #region Public Methods

        /// <summary>Validates the given data item.</summary>
        /// <param name="data">The data to validate.</param>
        /// <returns>A collection of validation errors detailing the validation rules that the data item failed, or an empty collection if the data item passes all validation rules.</returns>
        public IEnumerable<ValidationError<ClaimsIdentityValidationErrorCode>> Validate(ClaimsIdentity data)
        {
            AssertionHelper.NotNull(data, nameof(data));

            // Only the presence of the claim is checked; an empty password value still passes this
            // rule.
            if (!data.HasClaim("http://schemas.zalvono.com/identity/claims/password"))
            {
                yield return ValidationError;
            }
        }
        #endregion
        #endregion
    }

    /// <summary> Validation rule for checking that a claims identity has a SIP address claim.</summary>
    internal sealed class ClaimsIdentityMustHaveSipAddressClaimValidationRule : IValidationRule<ClaimsIdentity, ClaimsIdentityValidationErrorCode>
    {
        #region Properties
        #region Private Properties

        private static ValidationError<ClaimsIdentityValidationErrorCode> ValidationError { get; } = new ValidationError<ClaimsIdentityValidationErrorCode>(ClaimsIdentityValidationErrorCode.MissingSipAddressClaim, "The given claims identity does not have a SIP address claim.");
        #endregion
        #endregion

        #region Methods
        #region Public Methods

        /// <summary>Validates the given data item.</summary>
        /// <param name="data">The data to validate.</param>
        /// <returns>A collection of validation errors detailing the validation rules that the data item failed, or an empty collection if the data item passes all validation rules.</returns>
        public IEnumerable<ValidationError<ClaimsIdentityValidationErrorCode>> Validate(ClaimsIdentity data)
        {
            AssertionHelper.NotNull(data, nameof(data));

            // Only the presence of the claim is checked, not whether its value is a valid SIP
            // address.
            if (!data.HasClaim("http://schemas.zalvono.com/identity/claims/sipaddress"))
            {
                yield return ValidationError;
            }
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Validation rule for checking that a claims identity can be mapped to a Windows account.
    /// </summary>
    internal sealed class ClaimsIdentityMustHaveWindowsAccountClaimsValidationRule : IValidationRule<ClaimsIdentity, ClaimsIdentityValidationErrorCode>
    {
        #region Properties
        #region Private Properties

        private static ValidationError<ClaimsIdentityValidationErrorCode> ValidationError { get; } = new ValidationError<ClaimsIdentityValidationErrorCode>(ClaimsIdentityValidationErrorCode.MissingWindowsAccountClaims, "The given claims identity does not have claims that represent a Windows account.");
        #endregion
        #endregion

        #region Methods
        #region Public Methods

        /// <summary>Validates the given data item.</summary>
        /// <param name="data">The data to validate.</param>
        /// <returns>A collection of validation errors detailing the validation rules that the data item failed, or an empty collection if the data item passes all validation rules.</returns>
        public IEnumerable<ValidationError<ClaimsIdentityValidationErrorCode>> Validate(ClaimsIdentity data)
        {
            AssertionHelper.NotNull(data, nameof(data));

            bool hasUpnClaim          = data.HasClaim(System.IdentityModel.Claims.ClaimTypes.Upn);
            bool hasAccountNameClaim  = data.HasClaim(System.IdentityModel.Claims.ClaimTypes.Name);
            bool hasDomainClaim       = data.HasClaim("http://schemas.zalvono.com/identity/claims/windowsdomain");
            // A name without a domain, or a domain without a name, does not count as an account
            // identifier.
            bool hasDomainAndNameClaims = hasAccountNameClaim && hasDomainClaim;

            // For example, Name and windowsdomain claims with no UPN pass; a Name claim on its own
            // fails.
            bool hasAtLeastOneAccountIdentifier = hasUpnClaim || hasDomainAndNameClaims;

            if (!hasAtLeastOneAccountIdentifier)
            {
                yield return ValidationError;
            }
        }
        #endregion
        #endregion
    }
}
