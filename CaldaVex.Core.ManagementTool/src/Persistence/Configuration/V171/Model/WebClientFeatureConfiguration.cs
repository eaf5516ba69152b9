/*
 * Holds the web client settings: authentication method and mechanisms, HTTPS and port, certificate
 * lookups for HTTPS and token signing, timeouts and intervals, branding text and URLs, theme and
 * view, and feature switches. Values are copied from the constructor's arguments into properties
 * that nothing outside the class can set. There is no validation and there are no defaults, so
 * null for a nullable setting, and null or empty text, reach the reader unchanged.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V171.Model
{
    internal sealed class WebClientFeatureConfiguration
    {
        /// <summary>
        /// There are thirty-one arguments, with long runs of string, bool? and int? that the
        /// compiler will not tell apart if swapped, so callers should pass them by name.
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
                                                int? idleTimeout,
                                                IEnumerable<AuthenticationMechanism> authenticationMechanisms,
                                                WindowsAuthenticationProtocol? windowsAuthenticationProtocol,
                                                string preAuthenticatedHttpHeaderName,
                                                CertificateSearchCriteria authenticationTokenSigningCertificate,
                                                string logOffRedirectUrl,
                                                string authenticationFailureRedirectUrl,
                                                bool? isAuthenticationMechanismSelectionEnabled
            )
        {
            // AuthenticationMethod and the AuthenticationMechanisms list are separate values that
            // are not reconciled here, so a single method may sit beside a list naming other
            // mechanisms.
            AuthenticationMethod = authenticationMethod;
            ChatRoomUserLimit = chatRoomUserLimit;
            ExampleUserName = exampleUserName;
            // savePreferencesIntervalInSeconds, with plural Preferences, is stored in
            // SavePreferenceIntervalInSeconds, with singular Preference, so the two names must be
            // matched by hand when mapping.
            SavePreferenceIntervalInSeconds = savePreferencesIntervalInSeconds;
            LongPollingTimeoutInSeconds = longPollingTimeoutInSeconds;
            DefaultUserName = defaultUserName;
            UseSso = useSso;
            HelpUrl = helpUrl;
            SplashScreenUrl = splashScreenUrl;
            ProductName = productName;
            PlatformName = platformName;
            // UseHttps, Port and HttpsCertificate are independent. A certificate lookup may be
            // null with HTTPS on, and the port is not checked against any range.
            UseHttps = useHttps;
            Port = port;
            HttpsCertificate = httpsCertificate;
            EnableThreading = enableThreading;
            EnableProfilePictures = enableProfilePictures;
            EnableVersionSwitching = enableVersionSwitching;
            SessionTimeoutInSeconds = sessionTimeoutInSeconds;
            WelcomeMessageText = welcomeMessageText;
            WelcomeMessageLink = welcomeMessageLink;
            // Theme and View are nullable enums, so null is distinct from every named value and
            // must be handled by the reader.
            Theme = theme;
            View = view;
            LogoutWhenIdle = logoutWhenIdle;
            // Unlike SessionTimeoutInSeconds, IdleTimeout has no unit in its name. LogoutWhenIdle
            // does not gate it here, so each is kept whatever the other holds.
            IdleTimeout = idleTimeout;
            // The caller's enumerable reference is kept. It is independent of
            // IsAuthenticationMechanismSelectionEnabled, so an empty or null list is stored even
            // when selection is enabled.
            AuthenticationMechanisms = authenticationMechanisms;
            WindowsAuthenticationProtocol = windowsAuthenticationProtocol;
            PreAuthenticatedHttpHeaderName = preAuthenticatedHttpHeaderName;
            // This is a second certificate lookup, separate from HttpsCertificate, so it can point
            // at a different store entry.
            AuthenticationTokenSigningCertificate = authenticationTokenSigningCertificate;
            LogOffRedirectUrl = logOffRedirectUrl;
            AuthenticationFailureRedirectUrl = authenticationFailureRedirectUrl;
            IsAuthenticationMechanismSelectionEnabled = isAuthenticationMechanismSelectionEnabled;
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

        public CertificateSearchCriteria AuthenticationTokenSigningCertificate { get; private set; }

        public string LogOffRedirectUrl { get; private set; }

        public string AuthenticationFailureRedirectUrl { get; private set; }

        public bool? IsAuthenticationMechanismSelectionEnabled { get; private set; }
    }
}
