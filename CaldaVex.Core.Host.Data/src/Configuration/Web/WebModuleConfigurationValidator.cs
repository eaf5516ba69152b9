using CaldaVex.Core.Common.Runtime.Validation;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Web
{
	/// <summary>
	/// This class validates an <see cref="IReadOnlyWebModuleConfiguration"/> object, ensuring all the validation rules
	/// specified in the interface documentation are met.
	/// </summary>
	public sealed class WebModuleConfigurationValidator : DataValidator<IReadOnlyWebModuleConfiguration, WebModuleValidationErrorCode>
	{
		/// <summary>
		/// Instantiates a new <see cref="WebModuleConfigurationValidator"/> object.
		/// </summary>
		public WebModuleConfigurationValidator() : base(GetValidationRules())
		{
		}

		/// <summary>
		/// Rules are returned lazily in this order, and their errors are expected to appear in the
		/// same order. Each rule yields at most one error except where it yields several. Adding a
		/// rule here is enough to have it run.
		/// </summary>
		private static IEnumerable<IValidationRule<IReadOnlyWebModuleConfiguration, WebModuleValidationErrorCode>> GetValidationRules()
		{
			// A check with no selected mechanisms comes first, since the mechanism-dependent rules
			// below read the same flags.
			yield return new AuthenticationMechanismMustBeEnabledValidationRule();
			yield return new AuthenticationTokenSigningCertificateMustBeSpecifiedValidationRule();
			yield return new PreAuthenticatedHttpHeaderNameMustBeSetWhenPreAuthenticationHttpHeaderIsEnabledValidationRule();
			yield return new AuthenticationFailureRedirectUrlMustBeValidValidationRule();
			yield return new LogOffRedirectUrlMustBeValidValidationRule();
			yield return new SessionTimeoutMustBeGreaterThanZeroValidationRule();
			yield return new LongPollingTimeoutMustBeGreaterThanZeroValidationRule();
			yield return new BasePathMustBeValidRelativeUrlValidationRule();
			yield return new WebClientPortMustBeValidPortValidationRule();
			yield return new WebClientCertificateMustBeSuppliedValidationRule();
		}
	}
}
