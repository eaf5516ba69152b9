namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V310.Model
{
    /// <summary>
    /// Class representing the Web Client Feature configuration.
    /// </summary>
    internal sealed class WebClientFeatureConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WebClientFeatureConfiguration"/> class.
        /// </summary>
        /// <param name="authenticationMethod">Authentication method to use.</param>
        /// <param name="chatRoomUserLimit">Chat room user limit.</param>
        /// <param name="exampleUserName">Example username for creating a new room.</param>
        /// <param name="savePreferencesIntervalInSeconds">Auto saving preferences interval in seconds.</param>
        /// <param name="longPollingTimeoutInSeconds">Long polling timeout in seconds.</param>
        /// <param name="defaultUserName">Default user name used during forms login.</param>
        /// <param name="useSso">Whether SSO is in use (implies SP/IDP deployment).</param>
        /// <param name="helpUrl">URL pointing to the online help.</param>
        /// <param name="splashScreenUrl">URL to use for a 3rd party logo/image.</param>
        /// <param name="productName">Product name (e.g. the "Help" file on the first screen of the client.</param>
        /// <param name="platformName">Platform name (on login screen).</param>
        /// <param name="useHttps">Whether HTTPS is required.</param>
        /// <param name="port">HTTP(s) port to run host (IIS) on.</param>
        /// <param name="httpsCertificate">Secure certificate for host (IIS) container.</param>
        /// <param name="enableThreading">Whether enable off-line messaging.</param>
        /// <param name="enableProfilePictures">Whether to allow profile picture(s).</param>
        /// <param name="enableVersionSwitching">Whether to enable old client (JavaScript/AJAX/Browser) version.</param>
        /// <param name="sessionTimeoutInSeconds">Session timeout in seconds.</param>
        /// <param name="welcomeMessageText">Welcome message text.</param>
        /// <param name="welcomeMessageLink">Welcome message link.</param>
        /// <param name="theme">Theme to use.</param>
        /// <param name="view">Conversation polling (message delivery) method.</param>
        /// <param name="logoutWhenIdle">Whether to log out when idle.</param>
        /// <param name="idleTimeout">Idle time before logging out user.</param>
        public WebClientFeatureConfiguration(
            WebAuthenticationMethod? authenticationMethod,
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
            // All values are stored without validation. Null means the setting was not supplied.
            this.AuthenticationMethod = authenticationMethod;
            this.ChatRoomUserLimit = chatRoomUserLimit;
            this.ExampleUserName = exampleUserName;
            // The parameter is savePreferencesIntervalInSeconds, but the property is
            // SavePreferenceIntervalInSeconds, with no "s".
            this.SavePreferenceIntervalInSeconds = savePreferencesIntervalInSeconds;
            // The unit is seconds, as for SessionTimeoutInSeconds.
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
            // Despite its name, this flag is documented as controlling off-line messaging.
            this.EnableThreading = enableThreading;
            this.EnableProfilePictures = enableProfilePictures;
            this.EnableVersionSwitching = enableVersionSwitching;
            this.SessionTimeoutInSeconds = sessionTimeoutInSeconds;
            this.WelcomeMessageText = welcomeMessageText;
            this.WelcomeMessageLink = welcomeMessageLink;
            this.Theme = theme;
            // Documented as the conversation polling method, not as a layout choice.
            this.View = view;
            this.LogoutWhenIdle = logoutWhenIdle;
            // No unit is given for this value, unlike the InSeconds members, and the code does not
            // check it against LogoutWhenIdle.
            this.IdleTimeout = idleTimeout;
        }

        /// <summary>
        /// Gets the authentication method to use for the Web Client Feature.
        /// </summary>
        public WebAuthenticationMethod? AuthenticationMethod { get; private set; }

        /// <summary>
        /// Gets the chat room user limit.
        /// </summary>
        public int? ChatRoomUserLimit { get; private set; }

        /// <summary>
        /// Gets the expected user name on other login form (chat room dialog).
        /// </summary>
        public string ExampleUserName { get; private set; }

        /// <summary>
        /// Gets interval to save preferences in seconds.
        /// </summary>
        public int? SavePreferenceIntervalInSeconds { get; private set; }

        /// <summary>
        /// Gets interval to wait for long polling all conversations in seconds (should be greater than the timeout!).
        /// </summary>
        public int? LongPollingTimeoutInSeconds { get; private set; }

        /// <summary>
        /// Gets the username to default to on the forms login control.
        /// </summary>
        public string DefaultUserName { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Web SSO is used.
        /// </summary>
        public bool? UseSso { get; private set; }

        /// <summary>
        /// Gets the URL for the client's online help.
        /// </summary>
        public string HelpUrl { get; private set; }

        /// <summary>
        /// Gets the URL for the client's 3rd party logo or image.
        /// </summary>
        public string SplashScreenUrl { get; private set; }

        /// <summary>
        /// Gets the product name (e.g. 'MixLR' or 'Office Communicator'/'Lync'.
        /// </summary>
        public string ProductName { get; private set; }

        /// <summary>
        /// Gets the platform (e.g. 'OCS 2007' - 'Lync 2010').
        /// </summary>
        public string PlatformName { get; private set; }

        /// <summary>
        /// Gets a value indicating whether SSL/TLS is used.
        /// </summary>
        public bool? UseHttps { get; private set; }

        /// <summary>
        /// Gets the port that the IIS host process should listen on.
        /// </summary>
        public int? Port { get; private set; }

        /// <summary>
        /// Gets the certificate to use for HTTPS support.
        /// </summary>
        public CertificateSearchCriteria HttpsCertificate { get; private set; }

        /// <summary>
        /// Gets a value indicating whether off-line messaging is enabled.
        /// </summary>
        public bool? EnableThreading { get; private set; }

        /// <summary>
        /// Gets a value indicating whether profile pictures are allowed.
        /// </summary>
        public bool? EnableProfilePictures { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to enable the user's choice of JavaScript/AJAX vs Flash/AIR client
        /// version.
        /// </summary>
        public bool? EnableVersionSwitching { get; private set; }

        /// <summary>
        /// Gets the timeout for a user session.
        /// </summary>
        public int? SessionTimeoutInSeconds { get; private set; }

        /// <summary>
        /// Gets the text to display on the Quick Tips panel.
        /// </summary>
        public string WelcomeMessageText { get; private set; }

        /// <summary>
        /// Gets the link to open when the welcome message link is clicked.
        /// </summary>
        public string WelcomeMessageLink { get; private set; }

        /// <summary>
        /// Gets theme to use for JavaScript/AJAX client.
        /// </summary>
        public WebClientTheme? Theme { get; private set; }

        /// <summary>
        /// Gets method to use for conversation polling (message delivery).
        /// </summary>
        public WebClientView? View { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to automatically log out users when they are idle for x minutes.
        /// </summary>
        public bool? LogoutWhenIdle { get; private set; }

        /// <summary>
        /// Gets the idle timeout period.
        /// </summary>
        public int? IdleTimeout { get; private set; }
    }
}
