/*
 * Holds the web client settings: the authentication method and SSO flag, user-name texts, timing
 * values, branding strings and URLs, an HTTPS flag with port and certificate criteria, feature
 * switches, a welcome message, theme, view and idle logout. All values are stored as given and may
 * be null.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V31.Model
{
	internal sealed class WebClientFeatureConfiguration
	{
		/// <summary>
		/// Takes twenty-four positional arguments; runs of same-typed ones, such as helpUrl,
		/// splashScreenUrl, productName and platformName, compile in any order, so a misordered
		/// call silently stores a value under the wrong name.
		/// </summary>
		public WebClientFeatureConfiguration(WebAuthenticationMethod? authenticationMethod, int? chatRoomUserLimit, string exampleUserName, int? savePreferencesIntervalInSeconds, int? longPollingTimeoutInSeconds, string defaultUserName, bool? useSso, string helpUrl, string splashScreenUrl, string productName, string platformName, bool? useHttps, int? port, CertificateSearchCriteria httpsCertificate, bool? enableThreading, bool? enableProfilePictures, bool? enableVersionSwitching, int? sessionTimeoutInSeconds, string welcomeMessageText, string welcomeMessageLink, WebClientTheme? theme, WebClientView? view, bool? logoutWhenIdle, int? idleTimeout)
		{
			AuthenticationMethod = authenticationMethod;
			ChatRoomUserLimit = chatRoomUserLimit;
			ExampleUserName = exampleUserName;
			// The plural savePreferencesIntervalInSeconds argument is stored in the singular-named
			// SavePreferenceIntervalInSeconds.
			SavePreferenceIntervalInSeconds = savePreferencesIntervalInSeconds;
			LongPollingTimeoutInSeconds = longPollingTimeoutInSeconds;
			DefaultUserName = defaultUserName;
			UseSso = useSso;
			HelpUrl = helpUrl;
			SplashScreenUrl = splashScreenUrl;
			ProductName = productName;
			PlatformName = platformName;
			// UseHttps, Port and HttpsCertificate are stored independently, so a certificate can
			// be present while UseHttps is false.
			UseHttps = useHttps;
			Port = port;
			HttpsCertificate = httpsCertificate;
			EnableThreading = enableThreading;
			EnableProfilePictures = enableProfilePictures;
			EnableVersionSwitching = enableVersionSwitching;
			SessionTimeoutInSeconds = sessionTimeoutInSeconds;
			WelcomeMessageText = welcomeMessageText;
			WelcomeMessageLink = welcomeMessageLink;
			Theme = theme;
			View = view;
			// LogoutWhenIdle and IdleTimeout are likewise independent, and unlike the other timing
			// values, IdleTimeout carries no unit in its name.
			LogoutWhenIdle = logoutWhenIdle;
			IdleTimeout = idleTimeout;
		}

		public WebAuthenticationMethod? AuthenticationMethod { get; private set; }

		public int? ChatRoomUserLimit { get; private set; }

		public string ExampleUserName { get; private set; }

		public int? SavePreferenceIntervalInSeconds { get; private set; }

		public int? LongPollingTimeoutInSeconds { get; private set; }

		public string DefaultUserName { get; private set; }

		public bool? UseSso { get; private set; }

		public string HelpUrl { get; private set; }

		public string SplashScreenUrl { get; private set; }

		public string ProductName { get; private set; }

		public string PlatformName { get; private set; }

		public bool? UseHttps { get; private set; }

		public int? Port { get; private set; }

		public CertificateSearchCriteria HttpsCertificate { get; private set; }

		public bool? EnableThreading { get; private set; }

		public bool? EnableProfilePictures { get; private set; }

		public bool? EnableVersionSwitching { get; private set; }

		public int? SessionTimeoutInSeconds { get; private set; }

		public string WelcomeMessageText { get; private set; }

		public string WelcomeMessageLink { get; private set; }

		public WebClientTheme? Theme { get; private set; }

		public WebClientView? View { get; private set; }

		public bool? LogoutWhenIdle { get; private set; }

		public int? IdleTimeout { get; private set; }
	}
}
