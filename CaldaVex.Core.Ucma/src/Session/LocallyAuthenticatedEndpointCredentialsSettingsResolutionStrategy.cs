using System;
using System.Linq;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Ucma.Identity;


namespace CaldaVex.Core.Ucma.Session
{
	/// <summary>
	/// Locally authenticated endpoint credentials settings resolution strategy.
	/// </summary>
	/// <remarks>
	/// <para>
	/// When endpoint credentials settings instances are resolved using this strategy, they will have local authentication.
	/// </para>
	/// </remarks>
	internal sealed class LocallyAuthenticatedEndpointCredentialsSettingsResolutionStrategy : IEndpointCredentialSettingsResolutionStrategy
	{
		/// <summary>
		/// Read-only instannce of a <see cref="LocalAuthenticationClaimsIdentityValidator" />.
		/// </summary>
		private static readonly LocalAuthenticationClaimsIdentityValidator LocalAuthenticationClaimsIdentityValidator = new LocalAuthenticationClaimsIdentityValidator();

		/// <summary>
		/// The <see cref="ISipAddressNormalizationStrategy"/> used to normalize SIP addresses.
		/// </summary>
		private readonly ISipAddressNormalizationStrategy sipAddressNormalizationStrategy;


		/// <summary>
		/// Initializes a new instance of the <see cref="LocallyAuthenticatedEndpointCredentialsSettingsResolutionStrategy"/> class
		/// with the specified SIP address normalization strategy.
		/// </summary>
		/// <param name="sipAddressNormalizationStrategy">
		/// The <see cref="ISipAddressNormalizationStrategy"/> used to normalize SIP addresses when resolving.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="sipAddressNormalizationStrategy"/> is <c>null</c>.
		/// </exception>
		public LocallyAuthenticatedEndpointCredentialsSettingsResolutionStrategy(ISipAddressNormalizationStrategy sipAddressNormalizationStrategy)
		{
			AssertionHelper.NotNull(sipAddressNormalizationStrategy, "sipAddressNormalizationStrategy");

			this.sipAddressNormalizationStrategy = sipAddressNormalizationStrategy;
		}


		/// <summary>
		/// Resolves an endpoint credentials settings instance from this strategy using the specified claims identity.
		/// </summary>
		/// <param name="claimsIdentity">
		/// The claims identity to resolve from.
		/// </param>
		/// <returns>
		/// An <see cref="IEndpointCredentialsSettings"/> instance, initialized with this strategy's policies, using the
		/// specified claims identity.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="claimsIdentity"/> is <c>null</c>.
		/// </exception>
		/// <exception cref="NotSupportedException">
		/// <paramref name="claimsIdentity"/> is invalid.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <paramref name="claimsIdentity"/> contains an invalid SIP address claim.
		/// </exception>
		public IEndpointCredentialsSettings ResolveEndpointCredentialsSettings(System.Security.Claims.ClaimsIdentity claimsIdentity)
		{
			AssertionHelper.NotNull(claimsIdentity, "claimsIdentity");


			// Required claims
			IEnumerable<Common.Runtime.Validation.ValidationError<ClaimsIdentityValidationErrorCode>> validationErrors = LocalAuthenticationClaimsIdentityValidator.Validate(claimsIdentity);

			// Every validation error is collected before any claim is read, so the SIP address
			// claim is only read from an identity that passed validation.
			if (validationErrors.Any())
			{
				throw new NotSupportedException(String.Format("Cannot resolve endpoint credentials settings for local authentication as the claims identity was determined to be invalid with error '{0}' and '{1}' others.",
					validationErrors.First().ErrorCode, (validationErrors.Count() - 1)));
			}


			// AccountSipAddress se::sipaddress
			string accountSipAddress = claimsIdentity.GetFirstClaimValue("http://schemas.zalvono.com/identity/claims/sipaddress");

			Uri accountIdUri = null;

			try
			{
				// A rejected address is wrapped so the caller sees which claim value failed, with
				// the original error kept as the inner exception.
				accountIdUri = sipAddressNormalizationStrategy.NormalizeSipAddress(accountSipAddress);
			}
			catch (ArgumentException argumentException)
			{
				throw new ArgumentException(
					"Cannot resolve endpoint credentials settings as the claims identity contains an invalid SIP address claim '" + accountSipAddress + "'.",
					"claimsIdentity",
					argumentException);
			}


			// Only the SIP address is carried; no password or user name is used for local
			// authentication.
			return new TrustedEndpointCredentialsSettings(accountIdUri);
		}


		/// <summary>
		/// Returns a <see cref="String"/> that represents the current <see cref="LocallyAuthenticatedEndpointCredentialsSettingsResolutionStrategy"/>.
		/// </summary>
		/// <returns>
		/// <see cref="String"/> that represents the current <see cref="LocallyAuthenticatedEndpointCredentialsSettingsResolutionStrategy"/>.
		/// </returns>
		public override string ToString()
		{
			return "[Locally Authenticated Endpoint Credentials Settings Resolution Strategy]";
		}
	}
}
