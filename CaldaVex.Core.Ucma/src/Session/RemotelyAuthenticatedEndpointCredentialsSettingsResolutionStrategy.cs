using System;
using System.Linq;
using System.Net;
using System.Collections.Generic;
using System.IdentityModel.Claims;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Ucma.Identity;


namespace CaldaVex.Core.Ucma.Session
{
	/// <summary>
	/// Remotely authenticated endpoint credentials settings resolution strategy.
	/// </summary>
	/// <remarks>
	/// <para>
	/// When endpoint credentials settings instances are resolved using this strategy, they will have remote authentication.
	/// </para>
	/// </remarks>
	internal sealed class RemotelyAuthenticatedEndpointCredentialsSettingsResolutionStrategy : IEndpointCredentialSettingsResolutionStrategy
	{
		/// <summary>
		/// Read-only instannce of a <see cref="RemoteAuthenticationClaimsIdentityValidator" />.
		/// </summary>
		private static readonly RemoteAuthenticationClaimsIdentityValidator RemoteAuthenticationClaimsIdentityValidator = new RemoteAuthenticationClaimsIdentityValidator();

		/// <summary>
		/// The <see cref="ISipAddressNormalizationStrategy"/> used to normalize SIP addresses.
		/// </summary>
		private readonly ISipAddressNormalizationStrategy sipAddressNormalizationStrategy;


		/// <summary>
		/// Initializes a new instance of the <see cref="RemotelyAuthenticatedEndpointCredentialsSettingsResolutionStrategy"/> class
		/// with the specified SIP address normalization strategy.
		/// </summary>
		/// <param name="sipAddressNormalizationStrategy">
		/// The <see cref="ISipAddressNormalizationStrategy"/> used to normalize SIP addresses when resolving.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="sipAddressNormalizationStrategy"/> is <c>null</c>.
		/// </exception>
		public RemotelyAuthenticatedEndpointCredentialsSettingsResolutionStrategy(ISipAddressNormalizationStrategy sipAddressNormalizationStrategy)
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
			IEnumerable<Common.Runtime.Validation.ValidationError<ClaimsIdentityValidationErrorCode>> validationErrors = RemoteAuthenticationClaimsIdentityValidator.Validate(claimsIdentity);

			if (validationErrors.Any())
			{
				// Same format as the local strategy, including the word local; the count is the
				// number of errors beyond the first.
				throw new NotSupportedException(String.Format("Cannot resolve endpoint credentials settings for local authentication as the claims identity was determined to be invalid with error '{0}' and '{1}' others.",
					validationErrors.First().ErrorCode, (validationErrors.Count() - 1)));
			}


			// AccountSipAddress se::sipaddress
			string accountSipAddress = claimsIdentity.GetFirstClaimValue("http://schemas.zalvono.com/identity/claims/sipaddress");

			Uri accountUri = null;

			try
			{
				// Normalization errors are rewrapped against the claimsIdentity parameter so the
				// faulty claim value is shown.
				accountUri = sipAddressNormalizationStrategy.NormalizeSipAddress(accountSipAddress);
			}
			catch (ArgumentException argumentException)
			{
				throw new ArgumentException(
					"Cannot resolve endpoint credentials settings as the claims identity contains an invalid SIP address '" + accountSipAddress + "'.",
					"claimsIdentity",
					argumentException);
			}


			// AccountPassword se::password
			string accountPassword = claimsIdentity.GetFirstClaimValue("http://schemas.zalvono.com/identity/claims/password");
			NetworkCredential accountCredential = null;

			// AccountUpn	se::upn
			if (claimsIdentity.HasClaim(System.IdentityModel.Claims.ClaimTypes.Upn))
			{
				string accountUpn = claimsIdentity.GetFirstClaimValue(System.IdentityModel.Claims.ClaimTypes.Upn);

				// A UPN is passed as the user name with no domain, for example a value in
				// user@domain form.
				accountCredential = new NetworkCredential(accountUpn, accountPassword);
			}
			else
			{
				// AccountUsername		se::name
				string accountUsername = claimsIdentity.GetFirstClaimValue(System.IdentityModel.Claims.ClaimTypes.Name);

				// AccountDomain		se::windowsdomain
				string accountDomain = claimsIdentity.GetFirstClaimValue("http://schemas.zalvono.com/identity/claims/windowsdomain");

				accountCredential = new NetworkCredential(accountUsername, accountPassword, accountDomain);
			}


			// Unlike the local strategy, this one sends both the SIP address and a password
			// credential.
			return new UntrustedEndpointCredentialsSettings(accountUri, accountCredential);
		}


		/// <summary>
		/// Returns a <see cref="String"/> that represents the current <see cref="RemotelyAuthenticatedEndpointCredentialsSettingsResolutionStrategy"/>.
		/// </summary>
		/// <returns>
		/// <see cref="String"/> that represents the current <see cref="RemotelyAuthenticatedEndpointCredentialsSettingsResolutionStrategy"/>.
		/// </returns>
		public override string ToString()
		{
			return "[Remotely Authenticated Endpoint Credentials Settings Resolution Strategy]";
		}
	}
}
