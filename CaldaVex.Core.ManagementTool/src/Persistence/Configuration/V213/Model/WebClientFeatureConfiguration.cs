/*
 * Holds the web client section of a configuration: authentication and SSO choice, chat limits,
 * timing values in seconds, display strings and URLs, HTTPS port and certificate, feature toggles,
 * theme and view, and add-in rewrite rules. The constructor stores all twenty-four arguments
 * unchanged, so no URL is parsed, no timeout is bounded and no flag implies another.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V213.Model
{
    internal sealed class WebClientFeatureConfiguration
    {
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
            bool? areAddinsEnabled,
            IDictionary<string, string> addinRewriteRules)
        {
            this.AuthenticationMethod = authenticationMethod;
            this.ChatRoomUserLimit = chatRoomUserLimit;
            this.ExampleUserName = exampleUserName;
            // The savePreferencesIntervalInSeconds argument is exposed as
            // SavePreferenceIntervalInSeconds, with Preference singular, so a search for the
            // parameter name misses the property.
            this.SavePreferenceIntervalInSeconds = savePreferencesIntervalInSeconds;
            // All three time settings are whole seconds, for example 30 for
            // LongPollingTimeoutInSeconds, or 1200 for a 20-minute SessionTimeoutInSeconds. Zero
            // or negative values are not rejected.
            this.LongPollingTimeoutInSeconds = longPollingTimeoutInSeconds;
            this.DefaultUserName = defaultUserName;
            // UseSso and AuthenticationMethod are stored side by side, and this class does not
            // check that they agree.
            this.UseSso = useSso;
            this.HelpUrl = helpUrl;
            this.SplashScreenUrl = splashScreenUrl;
            this.ProductName = productName;
            this.PlatformName = platformName;
            // UseHttps, Port and HttpsCertificate are independent, so a certificate can be present
            // while UseHttps is false or null.
            this.UseHttps = useHttps;
            this.Port = port;
            this.HttpsCertificate = httpsCertificate;
            this.EnableThreading = enableThreading;
            this.EnableProfilePictures = enableProfilePictures;
            this.EnableVersionSwitching = enableVersionSwitching;
            this.SessionTimeoutInSeconds = sessionTimeoutInSeconds;
            this.WelcomeMessageText = welcomeMessageText;
            // The welcome text and link are separate strings, and either can be null or empty
            // without the other.
            this.WelcomeMessageLink = welcomeMessageLink;
            this.Theme = theme;
            this.View = view;
            this.AreAddinsEnabled = areAddinsEnabled;
            // The rule dictionary is kept by reference, so entries a caller adds later appear
            // here. It has the IDictionary<string, string> shape that ParseAsDictionary returns,
            // and AreAddinsEnabled being false does not clear it.
            this.AddinRewriteRules = addinRewriteRules;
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

        public bool? AreAddinsEnabled { get; private set; }

        public IDictionary<string, string> AddinRewriteRules { get; private set; }
    }
}
