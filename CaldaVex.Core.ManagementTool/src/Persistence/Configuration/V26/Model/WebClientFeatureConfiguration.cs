/*
 * Holds the 23 web client feature settings: chat room user limit, example and default user
 * details, and intervals in seconds for saving preferences, long polling and session timeout. It
 * also keeps SIP and SSO switches, help and splash screen URLs, product and platform names, an
 * HTTPS switch with port and certificate lookup, switches for threading, profile pictures and
 * version switching, welcome message text and link, and the theme and view. Each value is stored
 * exactly as passed.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model
{
	internal sealed class WebClientFeatureConfiguration
	{
		public WebClientFeatureConfiguration(int? chatRoomUserLimit, string exampleUserName, int? savePreferencesIntervalInSeconds, int? longPollingTimeoutInSeconds, string defaultUserName, string defaultEmail, bool? showSip, bool? useSso, string helpUrl, string splashScreenUrl, string productName, string platformName, bool? useHttps, int? port, CertificateSearchCriteria httpsCertificate, bool? enableThreading, bool? enableProfilePictures, bool? enableVersionSwitching, int? sessionTimeoutInSeconds, string welcomeMessageText, string welcomeMessageLink, WebClientTheme? theme, WebClientView? view)
		{
			this.ChatRoomUserLimit = chatRoomUserLimit;
			this.ExampleUserName = exampleUserName;
			// The parameter savePreferencesIntervalInSeconds fills a property named
			// SavePreferenceIntervalInSeconds, which has no plural s.
			this.SavePreferenceIntervalInSeconds = savePreferencesIntervalInSeconds;
			this.LongPollingTimeoutInSeconds = longPollingTimeoutInSeconds;
			this.DefaultUserName = defaultUserName;
			this.DefaultEmail = defaultEmail;
			this.ShowSip = showSip;
			this.UseSso = useSso;
			this.HelpUrl = helpUrl;
			this.SplashScreenUrl = splashScreenUrl;
			this.ProductName = productName;
			this.PlatformName = platformName;
			this.UseHttps = useHttps;
			this.Port = port;
			this.HttpsCertificate = httpsCertificate;
			this.EnableThreading = enableThreading;
			this.EnableProfilePictures = enableProfilePictures;
			this.EnableVersionSwitching = enableVersionSwitching;
			this.SessionTimeoutInSeconds = sessionTimeoutInSeconds;
			this.WelcomeMessageText = welcomeMessageText;
			this.WelcomeMessageLink = welcomeMessageLink;
			this.Theme = theme;
			this.View = view;
		}

		public int? ChatRoomUserLimit { get; private set; }

		public string ExampleUserName { get; private set; }

		/// <summary>
		/// The unit is seconds, as it is for LongPollingTimeoutInSeconds and
		/// SessionTimeoutInSeconds. To get a TimeSpan, use TimeSpan.FromSeconds; for example, 300
		/// gives five minutes.
		/// </summary>
		public int? SavePreferenceIntervalInSeconds { get; private set; }

		public int? LongPollingTimeoutInSeconds { get; private set; }

		public string DefaultUserName { get; private set; }

		public string DefaultEmail { get; private set; }

		public bool? ShowSip { get; private set; }

		public bool? UseSso { get; private set; }

		public string HelpUrl { get; private set; }

		public string SplashScreenUrl { get; private set; }

		public string ProductName { get; private set; }

		public string PlatformName { get; private set; }

		/// <summary>
		/// UseHttps, Port and HttpsCertificate are independent values. Nothing here requires a
		/// certificate when UseHttps is true.
		/// </summary>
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
	}
}
