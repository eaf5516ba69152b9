/*
 * Holds the web client settings: authentication and single sign-on, HTTPS port and certificate,
 * timeouts and intervals, display text and URLs, theme and view, feature switches and add-in
 * rewrite rules. Every value is assigned once by the constructor and has a private setter. None is
 * validated or given a default, so null means the caller supplied no value.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V214.Model
{
    internal sealed class WebClientFeatureConfiguration
    {
        /// <summary>
        /// There are twenty-six positional parameters, and many adjacent ones share types such as
        /// bool?, int? and string. A swap still compiles, so pass them in exactly this order.
        /// </summary>
        public WebClientFeatureConfiguration(WebAuthenticationMethod? authenticationMethod, int? chatRoomUserLimit, string exampleUserName, int? savePreferencesIntervalInSeconds, int? longPollingTimeoutInSeconds, string defaultUserName, bool? useSso, string helpUrl, string splashScreenUrl, string productName, string platformName, bool? useHttps, int? port, CertificateSearchCriteria httpsCertificate, bool? enableThreading, bool? enableProfilePictures, bool? enableVersionSwitching, int? sessionTimeoutInSeconds, string welcomeMessageText, string welcomeMessageLink, WebClientTheme? theme, WebClientView? view, bool? areAddinsEnabled, IDictionary<string, string> addinRewriteRules, bool? logoutWhenIdle, int? idleTimeout)
        {
            AuthenticationMethod = authenticationMethod;
            // The chat room user limit may be null, zero or negative, and no check is made here.
            ChatRoomUserLimit = chatRoomUserLimit;
            ExampleUserName = exampleUserName;
            // The parameter name says Preferences and the property says Preference; both hold the
            // same value, a number of seconds.
            SavePreferenceIntervalInSeconds = savePreferencesIntervalInSeconds;
            LongPollingTimeoutInSeconds = longPollingTimeoutInSeconds;
            DefaultUserName = defaultUserName;
            UseSso = useSso;
            // URL and text values are plain strings, not parsed as Uri, so malformed addresses are
            // kept as given.
            HelpUrl = helpUrl;
            SplashScreenUrl = splashScreenUrl;
            ProductName = productName;
            PlatformName = platformName;
            // UseHttps, Port and HttpsCertificate are stored independently, and nothing requires
            // the certificate criteria to be set when UseHttps is true.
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
            AreAddinsEnabled = areAddinsEnabled;
            // The rewrite rules are a string-to-string dictionary, the shape that
            // StagingConfigurationValueParserSerializer.ParseAsDictionary returns and
            // SerializeDictionary accepts. The reference is kept, not copied.
            AddinRewriteRules = addinRewriteRules;
            LogoutWhenIdle = logoutWhenIdle;
            // Unlike SessionTimeoutInSeconds, the idle timeout has no unit in its name, and it is
            // kept as given with no conversion. LogoutWhenIdle and IdleTimeout are independent
            // values.
            IdleTimeout = idleTimeout;
        }

        public WebAuthenticationMethod? AuthenticationMethod
        {
            get;
            private set;
        }

        public int? ChatRoomUserLimit
        {
            get;
            private set;
        }

        public string ExampleUserName
        {
            get;
            private set;
        }

        public int? SavePreferenceIntervalInSeconds
        {
            get;
            private set;
        }

        public int? LongPollingTimeoutInSeconds
        {
            get;
            private set;
        }

        public string DefaultUserName
        {
            get;
            private set;
        }

        public bool? UseSso
        {
            get;
            private set;
        }

        public string HelpUrl
        {
            get;
            private set;
        }

        public string SplashScreenUrl
        {
            get;
            private set;
        }

        public string ProductName
        {
            get;
            private set;
        }

        public string PlatformName
        {
            get;
            private set;
        }

        public bool? UseHttps
        {
            get;
            private set;
        }

        public int? Port
        {
            get;
            private set;
        }

        public CertificateSearchCriteria HttpsCertificate
        {
            get;
            private set;
        }

        public bool? EnableThreading
        {
            get;
            private set;
        }

        public bool? EnableProfilePictures
        {
            get;
            private set;
        }

        public bool? EnableVersionSwitching
        {
            get;
            private set;
        }

        public int? SessionTimeoutInSeconds
        {
            get;
            private set;
        }

        public string WelcomeMessageText
        {
            get;
            private set;
        }

        public string WelcomeMessageLink
        {
            get;
            private set;
        }

        /// <summary>
        /// Theme and View are nullable enums, so an unset value is distinct from every enum member.
        /// </summary>
        public WebClientTheme? Theme
        {
            get;
            private set;
        }

        public WebClientView? View
        {
            get;
            private set;
        }

        public bool? AreAddinsEnabled
        {
            get;
            private set;
        }

        public IDictionary<string, string> AddinRewriteRules
        {
            get;
            private set;
        }

        public bool? LogoutWhenIdle
        {
            get;
            private set;
        }

        public int? IdleTimeout
        {
            get;
            private set;
        }
    }
}
