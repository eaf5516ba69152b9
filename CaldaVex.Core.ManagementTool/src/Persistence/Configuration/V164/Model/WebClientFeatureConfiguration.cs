/*
 * Carries the web client settings. These cover the authentication method and SSO switch, chat room
 * user limit, example and default user names, and timing values. They also cover help and splash
 * screen URLs, product and platform names, and HTTPS with port and certificate criteria. The rest
 * are feature switches, the welcome message, theme, view and idle logout. Value types are nullable
 * and strings or criteria may be null, so any setting can be absent. Setters are private and
 * nothing is validated, so ranges such as ports or timeouts are unchecked.
 */
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model
{
    internal sealed class WebClientFeatureConfiguration
    {
        /// <summary>
        /// There are twenty-four positional parameters, with runs of string, bool? and int? next to
        /// each other. A swapped pair, such as helpUrl and splashScreenUrl, still compiles, so
        /// callers must follow this order exactly.
        /// </summary>
        public WebClientFeatureConfiguration(WebAuthenticationMethod? authenticationMethod, int? chatRoomUserLimit, 
            string exampleUserName, int? savePreferencesIntervalInSeconds, int? longPollingTimeoutInSeconds, string defaultUserName, 
            bool? useSso, string helpUrl, string splashScreenUrl, string productName, string platformName, bool? useHttps, int? port, 
            CertificateSearchCriteria httpsCertificate, bool? enableThreading, bool? enableProfilePictures, bool? enableVersionSwitching,
            int? sessionTimeoutInSeconds, string welcomeMessageText, string welcomeMessageLink, WebClientTheme? theme,
            WebClientView? view, bool? logoutWhenIdle, int? idleTimeout)
        {
            this.AuthenticationMethod = authenticationMethod;
            this.ChatRoomUserLimit = chatRoomUserLimit;
            this.ExampleUserName = exampleUserName;
            // The parameter savePreferencesIntervalInSeconds maps to the property
            // SavePreferenceIntervalInSeconds, which is singular.
            this.SavePreferenceIntervalInSeconds = savePreferencesIntervalInSeconds;
            this.LongPollingTimeoutInSeconds = longPollingTimeoutInSeconds;
            this.DefaultUserName = defaultUserName;
            this.UseSso = useSso;
            this.HelpUrl = helpUrl;
            this.SplashScreenUrl = splashScreenUrl;
            this.ProductName = productName;
            this.PlatformName = platformName;
            // These three values are related, but they are stored independently. A certificate may
            // be present while UseHttps is false or null.
            this.UseHttps = useHttps;
            this.Port = port;
            this.HttpsCertificate = httpsCertificate;
            this.EnableThreading = enableThreading;
            this.EnableProfilePictures = enableProfilePictures;
            this.EnableVersionSwitching = enableVersionSwitching;
            // This value and the other InSeconds timings are in seconds, so 1800 here means 30
            // minutes.
            this.SessionTimeoutInSeconds = sessionTimeoutInSeconds;
            this.WelcomeMessageText = welcomeMessageText;
            this.WelcomeMessageLink = welcomeMessageLink;
            this.Theme = theme;
            this.View = view;
            this.LogoutWhenIdle = logoutWhenIdle;
            this.IdleTimeout = idleTimeout;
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

        /// <summary>
        /// Unlike the other timings, this name carries no unit. The code only passes the value
        /// through.
        /// </summary>
        public int? IdleTimeout { get; private set; }
    }
}
