namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V215.Model
{
    /// <summary>
    /// Represents the values of the settings used by the Web Client feature.
    /// Properties can potentially be null depending on whether or not they are stored in the configuration uploaded.
    /// Calling code will have to decide how to handle null properties e.g. when applying the values to another configuration or displaying them in the GUI.
    /// </summary>
    internal sealed class WebClientFeatureConfiguration
    {
        /// <summary>
        /// Null means a setting was absent. The constructor stores values as given, and
        /// SavePreferenceIntervalInSeconds takes the savePreferencesIntervalInSeconds argument.
        /// </summary>
        public WebClientFeatureConfiguration(WebAuthenticationMethod? authenticationMethod, int? chatRoomUserLimit, string exampleUserName, int? savePreferencesIntervalInSeconds, int? longPollingTimeoutInSeconds, string defaultUserName, bool? useSso, string helpUrl, string splashScreenUrl, string productName, string platformName, bool? useHttps, int? port, CertificateSearchCriteria httpsCertificate, bool? enableThreading, bool? enableProfilePictures, bool? enableVersionSwitching, int? sessionTimeoutInSeconds, string welcomeMessageText, string welcomeMessageLink, WebClientTheme? theme, WebClientView? view, bool? logoutWhenIdle, int? idleTimeout )
        {
            this.AuthenticationMethod = authenticationMethod;
            this.ChatRoomUserLimit = chatRoomUserLimit;
            this.ExampleUserName = exampleUserName;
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
            this.SessionTimeoutInSeconds = sessionTimeoutInSeconds;
            this.WelcomeMessageText = welcomeMessageText;
            this.WelcomeMessageLink = welcomeMessageLink;
            this.Theme = theme;
            this.View = view;
            this.LogoutWhenIdle = logoutWhenIdle;
            this.IdleTimeout = idleTimeout;
        }

        /// <summary>
        /// Gets the authentication method used by the Web Client feature.
        /// </summary>
        public WebAuthenticationMethod? AuthenticationMethod { get; private set; }

        /// <summary>
        /// Gets the maximum users per group chat.
        /// </summary>
        public int? ChatRoomUserLimit { get; private set; }

        /// <summary>
        /// Gets the example username. Note: If a web service other than REST is configured, this must match the decrypted username in the token passed by the web service.
        /// </summary>
        public string ExampleUserName { get; private set; }

        /// <summary>
        /// Gets the time, in seconds, between attempts to save user preferences.
        /// </summary>
        public int? SavePreferenceIntervalInSeconds { get; private set; }

        /// <summary>
        /// Gets the long polling timeout in seconds.
        /// </summary>
        public int? LongPollingTimeoutInSeconds { get; private set; }

        /// <summary>
        /// Gets the default username. This is the username to populate in the login form by default. Note: This must be of the format user@domain.
        /// </summary>
        public string DefaultUserName { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to use SSO as the web client's authentication method.
        /// </summary>
        public bool? UseSso { get; private set; }

        /// <summary>
        /// Gets the link to the webclient's help page. Note: This setting is ignored when using the example theme.
        /// </summary>
        public string HelpUrl { get; private set; }

        /// <summary>
        /// Gets the link to the splash screen image.
        /// </summary>
        public string SplashScreenUrl { get; private set; }

        /// <summary>
        /// Gets the webclient's product name.
        /// </summary>
        public string ProductName { get; private set; }

        /// <summary>
        /// Gets the webclient's platform name.
        /// </summary>
        public string PlatformName { get; private set; }

        /// <summary>
        /// Gets a value indicating whether communication with the webclient is over HTTPS.
        /// </summary>
        public bool? UseHttps { get; private set; }

        /// <summary>
        /// Gets the port the webclient is listening on.
        /// </summary>
        public int? Port { get; private set; }

        /// <summary>
        /// Gets the x509 certificate used by the webclient.
        /// </summary>
        public CertificateSearchCriteria HttpsCertificate { get; private set; }

        /// <summary>
        /// Gets a value indicating whether threading is enabled in the webclient.
        /// </summary>
        public bool? EnableThreading { get; private set; }

        /// <summary>
        /// Gets a value indicating whether profile pictures are enabled in the webclient.
        /// </summary>
        public bool? EnableProfilePictures { get; private set; }

        /// <summary>
        /// Gets a value indicating whether switching from the default version, i.e. the rich version, to the compatibility version is permitted.
        /// </summary>
        public bool? EnableVersionSwitching { get; private set; }

        /// <summary>
        /// Gets the web session timeout, in seconds.
        /// </summary>
        public int? SessionTimeoutInSeconds { get; private set; }

        /// <summary>
        /// Gets the welcome message's text, which is based on the theme selected.
        /// </summary>
        public string WelcomeMessageText { get; private set; }

        /// <summary>
        /// Gets the welcome message's link.
        /// </summary>
        public string WelcomeMessageLink { get; private set; }

        /// <summary>
        /// Gets the webclient's theme.
        /// </summary>
        public WebClientTheme? Theme { get; private set; }

        /// <summary>
        /// Gets the webclient's view.
        /// </summary>
        public WebClientView? View { get; private set; }

        /// <summary>
        /// A value of null means this setting was absent from the configuration uploaded.
        /// </summary>
        public bool? LogoutWhenIdle { get; private set; }

        /// <summary>
        /// The unit is not stated here, unlike the other timeout settings, which are in seconds.
        /// </summary>
        public int? IdleTimeout { get; private set; }
    }
}
