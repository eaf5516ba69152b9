/*
 * Answers which web module settings apply to a given configuration by testing its authentication
 * mechanism flags, its HTTPS switch and its selection switch. Several answers build on
 * IsAuthenticationMechanismSelectionAvailable, which is true only for a combination of mechanisms.
 * Each method checks its argument for null as soon as it is called, unlike the iterator validation
 * rules.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Host.Data.Configuration.Web
{
	/// <summary>
	/// This implementation of <see cref="IWebConfigurationPolicy"/> contains the policy regarding the availability
	/// and use of configurations for the web module.
	/// </summary>
	public sealed class WebConfigurationPolicy : IWebConfigurationPolicy
	{
		/// <inheritdocs />
		public bool IsCertificateRequired(IReadOnlyWebModuleConfiguration configuration)
		{
			AssertionHelper.NotNull(configuration, nameof(configuration));

			// A certificate is needed exactly when HTTPS is not disabled.
			return !configuration.DisableHttps;
		}

		/// <inheritdocs />
		public bool IsAuthenticationMechanismSelectionAvailable(IReadOnlyWebModuleConfiguration configuration)
		{
			AssertionHelper.NotNull(configuration, nameof(configuration));

			// These are equality tests, not HasFlag tests. A value equal to None or to exactly one
			// of the three mechanisms makes selection unavailable, while Password | Windows
			// differs from all four and makes it available.
			return configuration.AuthenticationMechanisms != AuthenticationMechanisms.None
				&& configuration.AuthenticationMechanisms != AuthenticationMechanisms.Password
				&& configuration.AuthenticationMechanisms != AuthenticationMechanisms.Windows
				&& configuration.AuthenticationMechanisms != AuthenticationMechanisms.PreAuthenticatedHttpHeader;
		}

		/// <inheritdocs />
		public bool IsAuthenticationMechanismSelectionEffectivelyEnabled(IReadOnlyWebModuleConfiguration configuration)
		{
			AssertionHelper.NotNull(configuration, nameof(configuration));

			// Selection counts as enabled only when the switch is on and the configured mechanisms
			// also make it available; the switch alone is not enough.
			return IsAuthenticationMechanismSelectionAvailable(configuration)
				&& configuration.IsAuthenticationMechanismSelectionEnabled;
		}

		/// <inheritdocs />
		public bool IsWindowsAuthenticationProtocolRequired(IReadOnlyWebModuleConfiguration configuration)
		{
			AssertionHelper.NotNull(configuration, nameof(configuration));

			return configuration.AuthenticationMechanisms.HasFlag(AuthenticationMechanisms.Windows);
		}

		/// <inheritdocs />
		public bool IsPreAuthenticatedHttpHeaderNameRequired(IReadOnlyWebModuleConfiguration configuration)
		{
			AssertionHelper.NotNull(configuration, nameof(configuration));

			return configuration.AuthenticationMechanisms.HasFlag(AuthenticationMechanisms.PreAuthenticatedHttpHeader);
		}

		/// <inheritdocs />
		public bool IsAuthenticationFailureRedirectUrlRequired(IReadOnlyWebModuleConfiguration configuration)
		{
			AssertionHelper.NotNull(configuration, nameof(configuration));

			// && binds tighter than ||, so this reads as "Password is not set, or selection is
			// effectively enabled". For example, Password alone with the switch on gives false,
			// because a single mechanism makes selection unavailable.
			return !configuration.AuthenticationMechanisms.HasFlag(AuthenticationMechanisms.Password)
				|| IsAuthenticationMechanismSelectionAvailable(configuration) && configuration.IsAuthenticationMechanismSelectionEnabled;
		}

		/// <inheritdocs />
		public bool IsLogOffRedirectUrlApplicable(IReadOnlyWebModuleConfiguration configuration)
		{
			AssertionHelper.NotNull(configuration, nameof(configuration));

			// Same test as the failure redirect check but with the Password condition not negated,
			// so when selection is effectively enabled both answers are true.
			return configuration.AuthenticationMechanisms.HasFlag(AuthenticationMechanisms.Password)
				|| IsAuthenticationMechanismSelectionAvailable(configuration) && configuration.IsAuthenticationMechanismSelectionEnabled;
		}
	}
}
