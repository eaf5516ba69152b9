/*
 * Holds the web client settings fixed at construction. These cover authentication and SSO, a chat
 * room user limit, user name hints, and preference save and long polling intervals. They also
 * cover help and splash URLs, product and platform names, HTTPS port and certificate criteria,
 * feature switches and session timeout. The remaining ones are a welcome message, theme and view,
 * and idle logout. Values are stored unchanged with no validation.
 */
using System;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.Model
{
    internal sealed class WebClientFeatureConfiguration
    {
        /// <summary>
        /// The constructor is positional, with runs of same-typed neighbours such as several
        /// strings and bool? flags, so argument order must match exactly.
        /// </summary>
        public WebClientFeatureConfiguration(WebAuthenticationMethod? authenticationMethod, int? chatRoomUserLimit, string exampleUserName, int? savePreferencesIntervalInSeconds, int? longPollingTimeoutInSeconds, string defaultUserName, bool? useSso, string helpUrl, string splashScreenUrl, string productName, string platformName, bool? useHttps, int? port, CertificateSearchCriteria httpsCertificate, bool? enableThreading, bool? enableProfilePictures, bool? enableVersionSwitching, int? sessionTimeoutInSeconds, String welcomeMessageText, String welcomeMessageLink, WebClientTheme? theme, WebClientView? view, bool? logoutWhenIdle, int? idleTimeout)
        {
            AuthenticationMethod = authenticationMethod;
            ChatRoomUserLimit = chatRoomUserLimit;
            ExampleUserName = exampleUserName;
            // The parameter savePreferencesIntervalInSeconds is exposed as
            // SavePreferenceIntervalInSeconds, with a singular Preference.
            SavePreferenceIntervalInSeconds = savePreferencesIntervalInSeconds;
            LongPollingTimeoutInSeconds = longPollingTimeoutInSeconds;
            DefaultUserName = defaultUserName;
            UseSso = useSso;
            // URLs here are plain strings and are not parsed or checked as URIs.
            HelpUrl = helpUrl;
            SplashScreenUrl = splashScreenUrl;
            ProductName = productName;
            PlatformName = platformName;
            // UseHttps, Port and HttpsCertificate are independent values, and the certificate
            // criteria are kept even when UseHttps is false or null.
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
            // IdleTimeout has no unit in its name, unlike the second-based intervals above, and it
            // is stored even when LogoutWhenIdle is false.
            LogoutWhenIdle = logoutWhenIdle;
            IdleTimeout = idleTimeout;
        }

        public WebAuthenticationMethod? AuthenticationMethod { get; private set; }

        public int? ChatRoomUserLimit { get; private set; }

        public String ExampleUserName { get; private set; }

        public int? SavePreferenceIntervalInSeconds { get; private set; }

        public int? LongPollingTimeoutInSeconds { get; private set; }

        public String DefaultUserName { get; private set; }

        public bool? UseSso { get; private set; }

        public String HelpUrl { get; private set; }

        public String SplashScreenUrl { get; private set; }

        public String ProductName { get; private set; }

        public String PlatformName { get; private set; }

        public bool? UseHttps { get; private set; }

        public int? Port { get; private set; }

        public CertificateSearchCriteria HttpsCertificate { get; private set; }

        public bool? EnableThreading { get; private set; }

        public bool? EnableProfilePictures { get; private set; }

        public bool? EnableVersionSwitching { get; private set; }

        public int? SessionTimeoutInSeconds { get; private set; }

        public String WelcomeMessageText { get; private set; }

        public String WelcomeMessageLink { get; private set; }

        public WebClientTheme? Theme { get; private set; }

        public WebClientView? View { get; private set; }

        public bool? LogoutWhenIdle { get; private set; }

        public int? IdleTimeout { get; private set; }
    }
}
