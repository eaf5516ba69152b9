/*
 * Holds the web client feature settings: authentication and single sign-on, chat room and session
 * limits, polling and preference-save intervals, branding text and URLs, HTTPS hosting, feature
 * switches, a welcome message, theme, view and idle logout. The constructor copies its twenty-four
 * arguments into properties with private setters, without validation.
 */
using System;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model
{
    internal sealed class WebClientFeatureConfiguration
    {
        public WebClientFeatureConfiguration(
            WebAuthenticationMethod? authenticationMethod,
            int? chatRoomUserLimit,
            String exampleUserName,
            int? savePreferencesIntervalInSeconds,
            int? longPollingTimeoutInSeconds,
            String defaultUserName,
            Boolean? useSso,
            String helpUrl,
            String splashScreenUrl,
            String productName,
            String platformName,
            Boolean? useHttps,
            int? port,
            CertificateSearchCriteria httpsCertificate,
            Boolean? enableThreading,
            Boolean? enableProfilePictures,
            Boolean? enableVersionSwitching,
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
            // The parameter is savePreferencesIntervalInSeconds but the property is
            // SavePreferenceIntervalInSeconds, singular, so a search for one spelling misses the
            // other.
            SavePreferenceIntervalInSeconds = savePreferencesIntervalInSeconds;
            LongPollingTimeoutInSeconds = longPollingTimeoutInSeconds;
            DefaultUserName = defaultUserName;
            UseSso = useSso;
            HelpUrl = helpUrl;
            SplashScreenUrl = splashScreenUrl;
            ProductName = productName;
            PlatformName = platformName;
            // The HTTPS flag, port and certificate lookup are stored independently, so a
            // certificate may be present with UseHttps false, or absent with it true.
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
            LogoutWhenIdle = logoutWhenIdle;
            // Only IdleTimeout carries no unit in its name; LongPollingTimeoutInSeconds,
            // SessionTimeoutInSeconds and the save interval are in seconds.
            IdleTimeout = idleTimeout;
        }

        #region Properties

        public WebAuthenticationMethod? AuthenticationMethod { get; private set; }

        /// <summary>
        /// A nullable count with no lower bound enforced here, so zero or negative values pass
        /// through.
        /// </summary>
        public int? ChatRoomUserLimit { get; private set; }

        public String ExampleUserName { get; private set; }

        public int? SavePreferenceIntervalInSeconds { get; private set; }

        public int? LongPollingTimeoutInSeconds { get; private set; }

        public String DefaultUserName { get; private set; }

        public Boolean? UseSso { get; private set; }

        public String HelpUrl { get; private set; }

        public String SplashScreenUrl { get; private set; }

        public String ProductName { get; private set; }

        public String PlatformName { get; private set; }

        public Boolean? UseHttps { get; private set; }

        public int? Port { get; private set; }

        public CertificateSearchCriteria HttpsCertificate { get; private set; }

        public Boolean? EnableThreading { get; private set; }

        public Boolean? EnableProfilePictures { get; private set; }

        public Boolean? EnableVersionSwitching { get; private set; }

        public int? SessionTimeoutInSeconds { get; private set; }

        /// <summary>
        /// The welcome text and link are plain strings, with no check that the link is a
        /// well-formed URL.
        /// </summary>
        public string WelcomeMessageText { get; private set; }

        public string WelcomeMessageLink { get; private set; }

        public WebClientTheme? Theme { get; private set; }

        public WebClientView? View { get; private set; }

        /// <summary>
        /// LogoutWhenIdle and IdleTimeout are separate values, and the timeout is kept even when
        /// the flag is false or null.
        /// </summary>
        public Boolean? LogoutWhenIdle { get; private set; }

        public Int32? IdleTimeout { get; private set; }

        #endregion
    }
}
