/*
 * Holds the web client feature settings as one object: authentication method and mechanisms,
 * Windows protocol and pre-authenticated header name; single sign-on; HTTPS with its port and
 * certificate search criteria; chat room and timing limits; branding text and URLs; theme and
 * view; feature switches; and idle logout. Properties are set only by the constructor in the code
 * shown, and nothing is validated or defaulted here.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model
{
    /// <summary>
    /// Original 16.9.21 (1) model changed to hide the configuration file details in the persistence layer.
    /// </summary>
    internal sealed class WebClientFeatureConfiguration
    {
        /// <summary>
        /// Twenty-seven arguments are taken by position. Adjacent strings (helpUrl,
        /// splashScreenUrl, productName, platformName) and the adjacent int? timings swap without a
        /// compile error.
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
            int? idleTimeout,
            IEnumerable<AuthenticationMechanism> authenticationMechanisms,
            WindowsAuthenticationProtocol? windowsAuthenticationProtocol,
            string preAuthenticatedHttpHeaderName)
        {
            AuthenticationMethod = authenticationMethod;
            ChatRoomUserLimit = chatRoomUserLimit;
            ExampleUserName = exampleUserName;
            // The savePreferencesIntervalInSeconds argument is stored in
            // SavePreferenceIntervalInSeconds, with Preference singular.
            SavePreferenceIntervalInSeconds = savePreferencesIntervalInSeconds;
            LongPollingTimeoutInSeconds = longPollingTimeoutInSeconds;
            DefaultUserName = defaultUserName;
            UseSso = useSso;
            HelpUrl = helpUrl;
            SplashScreenUrl = splashScreenUrl;
            ProductName = productName;
            PlatformName = platformName;
            UseHttps = useHttps;
            Port = port;
            // HttpsCertificate is stored whether UseHttps is true, false or null.
            HttpsCertificate = httpsCertificate;
            EnableThreading = enableThreading;
            EnableProfilePictures = enableProfilePictures;
            EnableVersionSwitching = enableVersionSwitching;
            // The save interval, long polling timeout and session timeout carry a seconds suffix.
            // IdleTimeout carries no unit in its name, so this type does not fix its unit.
            SessionTimeoutInSeconds = sessionTimeoutInSeconds;
            WelcomeMessageText = welcomeMessageText;
            WelcomeMessageLink = welcomeMessageLink;
            Theme = theme;
            View = view;
            LogoutWhenIdle = logoutWhenIdle;
            // IdleTimeout is kept even when LogoutWhenIdle is false or null, because the pair is
            // not cross-checked.
            IdleTimeout = idleTimeout;
            // AuthenticationMechanisms keeps the caller's IEnumerable reference and sits alongside
            // the single AuthenticationMethod. Nothing here checks that the two agree.
            AuthenticationMechanisms = authenticationMechanisms;
            WindowsAuthenticationProtocol = windowsAuthenticationProtocol;
            // PreAuthenticatedHttpHeaderName is a plain string, and both null and empty are
            // accepted.
            PreAuthenticatedHttpHeaderName = preAuthenticatedHttpHeaderName;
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
        public IEnumerable<AuthenticationMechanism> AuthenticationMechanisms { get; private set; }
        public WindowsAuthenticationProtocol? WindowsAuthenticationProtocol { get; private set; }
        public string PreAuthenticatedHttpHeaderName { get; private set; }
    }
}
