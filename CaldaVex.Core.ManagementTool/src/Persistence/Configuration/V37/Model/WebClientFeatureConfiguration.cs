namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V37.Model
{
	/// <summary>
	/// Holds the configuration for the web client.
	/// </summary>
	internal sealed class WebClientFeatureConfiguration
	{
		#region Constructors
		/// <summary>
		/// Creates a new instance of the <see cref="WebClientFeatureConfiguration"/> class.
		/// </summary>
		/// <param name="authenticationMethod">
		/// The authentication method to use.
		/// </param>
		/// <param name="chatRoomUserLimit">
		/// The chat room user limit.
		/// </param>
		/// <param name="exampleUserName">
		/// An example commonly used userName that administrators could use to sign in. So that they don't have to use their own.
		/// </param>
		/// <param name="savePreferencesIntervalInSeconds">
		/// The interval at which web client instances will save their preferences.
		/// This is known as the 'idle' state.
		/// </param>
		/// <param name="longPollingTimeoutInSeconds">
		/// The length of time that long polling connections will last for before timing out and reconnecting.
		/// </param>
		/// <param name="defaultUserName">
		/// The user name that should be pre-added into the user name box on the UI.
		/// </param>
		/// <param name="useSso">
		/// Determines whether or not to use single sign on.
		/// </param>
		/// <param name="helpUrl">
		/// The URL of the help page to which users will be redirected.
		/// </param>
		/// <param name="splashScreenUrl">
		/// The default splash screen image URL to use with the splash screen for this instance.
		/// </param>
		/// <param name="productName">
		/// The product name to use in the title bar.
		/// </param>
		/// <param name="platformName">
		/// The platform name to replace LINK in the WEB tab.
		/// </param>
		/// <param name="useHttps">
		/// Determines whether or not to use secure HTTP.
		/// </param>
		/// <param name="port">
		/// The port to use for secure HTTP.
		/// </param>
		/// <param name="httpsCertificate">
		/// The thumb print of the secure certificate.
		/// </param>
		/// <param name="enableThreading">
		/// Flag determining whether or not to enable threading
		/// </param>
		/// <param name="enableProfilePictures">
		/// Determines whether or not to enable profile pictures
		/// </param>
		/// <param name="enableVersionSwitching">
		/// Determines whether or not the switch view link will be visible
		/// </param>
		/// <param name="sessionTimeoutInSeconds">
		/// The timeout period for the session
		/// </param>
		/// <param name="welcomeMessageText">
		/// Determines the message to be displayed to first time users of the system for their initial sign in
		/// </param>
		/// <param name="welcomeMessageLink">
		/// Determines the URL to be redirected to after the welcome screen is acknowledged
		/// </param>
		/// <param name="theme">
		/// Determines the default theme to be applied to this instance of the Web Client
		/// </param>
		/// <param name="view">
		/// Determines the default view to be applied to this instance of the Web Client
		/// </param>
		/// <param name="logoutWhenIdle">
		/// Determines if the user should automatically be logged out when idle.
		/// </param>
		/// <param name="idleTimeout">
		/// Determines the user's idle timeout in minutes. This value is ignored if logoutWhenIdle is false.
		/// </param>
		public WebClientFeatureConfiguration(WebAuthenticationMethod? authenticationMethod,
			int? chatRoomUserLimit,
			string exampleUserName,
			int? savePreferencesIntervalInSeconds,
			int? longPollingTimeoutInSeconds,
			string defaultUserName,
			bool? useSso,
			string helpUrl,
			string splashScreenUrl,
			string productName,
			string platformName,
			bool? useHttps,
			int? port,
			CertificateSearchCriteria httpsCertificate,
			bool? enableThreading,
			bool? enableProfilePictures,
			bool? enableVersionSwitching,
			int? sessionTimeoutInSeconds,
			string welcomeMessageText,
			string welcomeMessageLink,
			WebClientTheme? theme,
			WebClientView? view,
			bool? logoutWhenIdle,
			int? idleTimeout)
		{
			// Set all the properties up.
			this.AuthenticationMethod = authenticationMethod;
			// No limits are checked. Zero or negative counts and timeouts pass through unchanged.
			this.ChatRoomUserLimit = chatRoomUserLimit;
			this.ExampleUserName = exampleUserName;
			// The property name uses the singular "Preference", unlike the parameter name.
			this.SavePreferenceIntervalInSeconds = savePreferencesIntervalInSeconds;
			this.LongPollingTimeoutInSeconds = longPollingTimeoutInSeconds;
			this.DefaultUserName = defaultUserName;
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
			// The session timeout is in seconds, while IdleTimeout below is in minutes.
			this.SessionTimeoutInSeconds = sessionTimeoutInSeconds;
			this.WelcomeMessageText = welcomeMessageText;
			this.WelcomeMessageLink = welcomeMessageLink;
			this.Theme = theme;
			this.View = view;
			this.LogoutWhenIdle = logoutWhenIdle;
			// The idle timeout is kept even when LogoutWhenIdle is false or null.
			this.IdleTimeout = idleTimeout;
		}
		#endregion

		#region Properties
		#region Internal
		/// <summary>
		/// Gets the authentication method to use.
		/// </summary>
		public WebAuthenticationMethod? AuthenticationMethod { get; private set; }

		/// <summary>
		/// Gets the chat room user limit.
		/// </summary>
		public int? ChatRoomUserLimit { get; private set; }

		/// <summary>
		/// Gets the example commonly used userName that administrators could use to sign in. So that they don't have to use their own.
		/// </summary>
		public string ExampleUserName { get; private set; }

		/// <summary>
		///  Gets the interval at which web client instances will save their preferences.
		/// This is known as the 'idle' state.
		/// </summary>
		public int? SavePreferenceIntervalInSeconds { get; private set; }

		/// <summary>
		/// Gets the length of time that long polling connections will last for before timing out and reconnecting.
		/// </summary>
		public int? LongPollingTimeoutInSeconds { get; private set; }

		/// <summary>
		/// The user name that should be pre-added into the user name box on the UI.
		/// </summary>
		public string DefaultUserName { get; private set; }

		/// <summary>
		/// Determines whether or not to use single sign on.
		/// </summary>
		public bool? UseSso { get; private set; }

		/// <summary>
		/// The URL of the help page to which users will be redirected.
		/// </summary>
		public string HelpUrl { get; private set; }

		/// <summary>
		/// Gets the default splash screen image URL to use with the splash screen for this instance.
		/// </summary>
		public string SplashScreenUrl { get; private set; }

		/// <summary>
		/// Gets the product name to use in the title bar.
		/// </summary>
		public string ProductName { get; private set; }

		/// <summary>
		/// Gets the platform name to replace LINK in the WEB tab.
		/// </summary>
		public string PlatformName { get; private set; }

		/// <summary>
		/// Gets whether or not to use secure HTTP.
		/// </summary>
		public bool? UseHttps { get; private set; }

		/// <summary>
		/// Gets the port to use for secure HTTP.
		/// </summary>
		public int? Port { get; private set; }

		/// <summary>
		/// Gets the httpsCertificate to find in the local certificate store to use for hosting the web service under secure HTTP.
		/// </summary>
		public CertificateSearchCriteria HttpsCertificate { get; private set; }

		/// <summary>
		/// Gets the flag determining whether or not to enable threading
		/// </summary>
		public bool? EnableThreading { get; private set; }

		/// <summary>
		/// Gets the flag determining whether or not to enable profile pictures in this instance of the Web Client
		/// </summary>
		public bool? EnableProfilePictures { get; private set; }

		/// <summary>
		/// Gets the flag determining whether or not to enable the Switch View link
		/// </summary>
		public bool? EnableVersionSwitching { get; private set; }

		/// <summary>
		/// Gets the flag determining the timeout length of the session in seconds
		/// </summary>
		public int? SessionTimeoutInSeconds { get; private set; }

		/// <summary>
		/// Gets the message to be displayed to first time users of the system for their initial sign in
		/// </summary>
		public string WelcomeMessageText { get; private set; }

		/// <summary>
		/// Gets the URL to be redirected to after the welcome screen is acknowledged
		/// </summary>
		public string WelcomeMessageLink { get; private set; }

		/// <summary>
		/// Gets the default theme to be applied to this instance of the Web Client
		/// </summary>
		public WebClientTheme? Theme { get; private set; }

		/// <summary>
		/// Gets the default view to be applied to this instance of the Web Client
		/// </summary>
		public WebClientView? View { get; private set; }

		/// <summary>
		/// Determines if the user should automatically be logged out when idle.
		/// </summary>
		public bool? LogoutWhenIdle { get; private set; }

		/// <summary>
		/// Determines the user's idle timeout in minutes. This value is ignored if logoutWhenIdle is false.
		/// </summary>
		public int? IdleTimeout { get; private set; }
		#endregion
		#endregion
	}
}
