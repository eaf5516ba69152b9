/*
 * Holds the web client feature settings: authentication, chat room limits, timing intervals,
 * default user details, branding and help links, HTTPS hosting with its certificate search
 * criteria, optional features, the welcome message, and the theme and view. Every value is
 * nullable or a reference and is copied unchanged from the constructor into a read-only property.
 * A missing setting is therefore null rather than a default, and no range or consistency checks
 * are applied.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model
{
    internal sealed class WebClientFeatureConfiguration
    {
        #region Constructors

        /// <summary>
        /// Many of the twenty-four positional parameters share the types string, int? or bool?.
        /// Arguments in the wrong position compile and are stored under the wrong property, so
        /// callers must keep the exact order shown here.
        /// </summary>
        public WebClientFeatureConfiguration(WebAuthenticationMethod? authenticationMethod, 
            int? chatRoomUserLimit, 
            string exampleUserName,
            int? savePreferencesIntervalInSeconds,
            int? longPollingTimeoutInSeconds,
            string defaultUserName,
            string defaultEmail,
            bool? showSip,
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
            WebClientView? view)
        {
            this.AuthenticationMethod = authenticationMethod;
            this.ChatRoomUserLimit = chatRoomUserLimit;
            this.ExampleUserName = exampleUserName;
            // The parameter is savePreferencesIntervalInSeconds, but the property is
            // SavePreferenceIntervalInSeconds, without the plural s.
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

        #endregion
        #region Public Methods

        public WebAuthenticationMethod? AuthenticationMethod { get; private set; }

        public int? ChatRoomUserLimit { get; private set; }

        public string ExampleUserName { get; private set; }

        /// <summary>
        /// The InSeconds properties carry their unit in the name only. The values are plain ints,
        /// not TimeSpan, and are neither converted nor checked for zero or negative numbers.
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
        /// UseHttps, Port and HttpsCertificate are independent; nothing here requires the
        /// certificate to be present when UseHttps is true.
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

        /// <summary>
        /// Theme and View are nullable enums, so null means no value was given.
        /// </summary>
        public WebClientTheme? Theme { get; private set; }

        public WebClientView? View { get; private set; }

        #endregion
    }
}
