/*
 * Holds the web client settings: authentication and single sign-on, branding text and links, the
 * HTTPS port and certificate criteria, feature switches, timeouts, theme, view and idle logout.
 * Every setter is private, so the values are fixed once the constructor runs. Each value-type
 * setting is nullable, so null can represent a setting with no value.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V163.Model
{
    internal sealed class WebClientFeatureConfiguration
    {
        /// <summary>
        /// Twenty-four positional parameters, many of the same nullable type, so a swapped pair of
        /// int? or bool? arguments compiles without error; match the order at every call.
        /// </summary>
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
            this.AuthenticationMethod = authenticationMethod;
            this.ChatRoomUserLimit = chatRoomUserLimit;
            this.ExampleUserName = exampleUserName;
            // The parameter is savePreferencesIntervalInSeconds but the property is
            // SavePreferenceIntervalInSeconds, without the plural s.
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
            // Criteria for finding the certificate, stored independently of UseHttps; nothing here
            // requires one when the other is set.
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

        public WebAuthenticationMethod? AuthenticationMethod { get; private set; }

        /// <summary>
        /// A nullable int with no bounds check here, so zero or negative limits pass through
        /// unchanged.
        /// </summary>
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

        /// <summary>
        /// Measured in seconds, so 1800 gives a 30-minute session.
        /// </summary>
        public int? SessionTimeoutInSeconds { get; private set; }

        public string WelcomeMessageText { get; private set; }

        public string WelcomeMessageLink { get; private set; }

        public WebClientTheme? Theme { get; private set; }

        public WebClientView? View { get; private set; }

        public bool? LogoutWhenIdle { get; private set; }

        /// <summary>
        /// Unlike the seconds-based timeouts above, this name carries no unit, and the value is
        /// stored alongside LogoutWhenIdle with no check linking the two.
        /// </summary>
        public int? IdleTimeout { get; private set; }
    }
}
