/*
 * Holds the web client settings: authentication and SSO, user-facing text and links, HTTPS
 * hosting, feature switches, timing intervals, theme and view, and idle logout. Each value is
 * nullable or a reference and is stored exactly as passed, with no range or consistency checks.
 * Only the constructor sets the properties.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model
{
    internal sealed class WebClientFeatureConfiguration
    {
        /// <summary>
        /// The twenty-four arguments are positional. Several int? intervals and bool? switches sit
        /// side by side, so swapping two of the same type compiles silently, and callers must match
        /// this order exactly.
        /// </summary>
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
            AuthenticationMethod = authenticationMethod;
            ChatRoomUserLimit = chatRoomUserLimit;
            ExampleUserName = exampleUserName;
            // The parameter savePreferencesIntervalInSeconds is stored under the singular property
            // name SavePreferenceIntervalInSeconds.
            SavePreferenceIntervalInSeconds = savePreferencesIntervalInSeconds;
            LongPollingTimeoutInSeconds = longPollingTimeoutInSeconds;
            DefaultUserName = defaultUserName;
            UseSso = useSso;
            HelpUrl = helpUrl;
            SplashScreenUrl = splashScreenUrl;
            ProductName = productName;
            PlatformName = platformName;
            // The HTTPS switch, port and certificate criteria are kept independently, so a
            // certificate may be null while UseHttps is true.
            UseHttps = useHttps;
            Port = port;
            HttpsCertificate = httpsCertificate;
            EnableThreading = enableThreading;
            EnableProfilePictures = enableProfilePictures;
            EnableVersionSwitching = enableVersionSwitching;
            // SessionTimeoutInSeconds, LongPollingTimeoutInSeconds and IdleTimeout are all stored
            // as the raw integers passed in, with no conversion or range check.
            SessionTimeoutInSeconds = sessionTimeoutInSeconds;
            WelcomeMessageText = welcomeMessageText;
            WelcomeMessageLink = welcomeMessageLink;
            Theme = theme;
            View = view;
            // LogoutWhenIdle and IdleTimeout are independent values. A timeout is kept even when
            // idle logout is off or null.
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
