namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V161.Model
{
    /// <summary>
    /// The WebClientFeatureConfiguration encapsulates Web Client feature configuration.
    /// </summary>
    internal sealed class WebClientFeatureConfiguration
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="WebClientFeatureConfiguration"/> class.
        /// </summary>
        /// <param name="authenticationMethod">
        /// The authentication method.
        /// </param>
        /// <param name="chatRoomUserLimit">
        /// The web client chat room user limit.
        /// </param>
        /// <param name="exampleUserName">
        /// The example user name (displayed in the help message on the Web Client's login page).
        /// </param>
        /// <param name="savePreferencesIntervalInSeconds">
        /// The save preferences interval in seconds.
        /// </param>
        /// <param name="longPollingTimeoutInSeconds">
        /// The long polling timeout in seconds.
        /// </param>
        /// <param name="defaultUserName">
        /// The default user name on the Web Client login page.
        /// </param>
        /// <param name="useSso">
        /// A value indicating whether to use single sign-on (SSO) functionality.
        /// </param>
        /// <param name="helpUrl">
        /// The URL to navigate to when viewing the Web Client's help.
        /// </param>
        /// <param name="splashScreenUrl">
        /// The URL of the content to display in the splash screen.
        /// </param>
        /// <param name="productName">
        /// The name of the product as displayed in various places.
        /// </param>
        /// <param name="platformName">
        /// The name of the platform on which the product runs (i.e. SharePoint 2013, SharePoint 2010, etc).
        /// </param>
        /// <param name="useHttps">
        /// A value indicating whether to use HTTPS instead of HTTP.
        /// </param>
        /// <param name="port">
        /// The TCP port to listen on.
        /// </param>
        /// <param name="httpsCertificate">
        /// The search criteria for the HTTPS certificate.
        /// </param>
        /// <param name="enableThreading">
        /// A value indicating whether to support multiple, concurrent conversations.
        /// </param>
        /// <param name="enableProfilePictures">
        /// A value indicating whether to visualize that the user's have profile 
        /// pictures associated with Core Host chat messages.
        /// </param>
        /// <param name="enableVersionSwitching">
        /// A value indicating whether to allow the user to switch between the consumer 
        /// and enterprise chat views.
        /// </param>
        /// <param name="sessionTimeoutInSeconds">
        /// The Web Client session timeout in seconds.
        /// </param>
        /// <param name="welcomeMessageText">
        /// The text to display in a welcome message to new users.
        /// </param>
        /// <param name="welcomeMessageLink">
        /// The link that will be clicked when new users see a welcome message.
        /// </param>
        /// <param name="theme">
        /// The client theme (light (default) or dark).
        /// </param>
        /// <param name="view">
        /// The client view (modern (default) or classic).
        /// </param>
        /// <param name="logoutWhenIdle">
        /// A value indicating whether to logout the user if they are idle.
        /// </param>
        /// <param name="idleTimeout">
        /// The amount of time in seconds before a user is classified as idle 
        /// and when the logout feature is enabled they should be logged out.
        /// </param>
        public WebClientFeatureConfiguration(WebAuthenticationMethod? authenticationMethod, int? chatRoomUserLimit, string exampleUserName, int? savePreferencesIntervalInSeconds, int? longPollingTimeoutInSeconds, string defaultUserName, bool? useSso, string helpUrl, string splashScreenUrl, string productName, string platformName, bool? useHttps, int? port, CertificateSearchCriteria httpsCertificate, bool? enableThreading, bool? enableProfilePictures, bool? enableVersionSwitching, int? sessionTimeoutInSeconds, string welcomeMessageText, string welcomeMessageLink, WebClientTheme? theme, WebClientView? view, bool? logoutWhenIdle, int? idleTimeout)
        {
            this.AuthenticationMethod = authenticationMethod;
            this.ChatRoomUserLimit = chatRoomUserLimit;
            this.ExampleUserName = exampleUserName;
            // The parameter name uses "Preferences" but the property uses "Preference". A rename
            // must follow both spellings.
            this.SavePreferenceIntervalInSeconds = savePreferencesIntervalInSeconds;
            this.LongPollingTimeoutInSeconds = longPollingTimeoutInSeconds;
            this.DefaultUserName = defaultUserName;
            this.UseSso = useSso;
            this.HelpUrl = helpUrl;
            this.SplashScreenUrl = splashScreenUrl;
            this.ProductName = productName;
            this.PlatformName = platformName;
            // UseHttps and HttpsCertificate are stored separately. True with null criteria is not
            // rejected here.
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
            // IdleTimeout is kept even when LogoutWhenIdle is false or null.
            this.LogoutWhenIdle = logoutWhenIdle;
            // The value is in seconds. 900 means a user counts as idle after 15 minutes.
            this.IdleTimeout = idleTimeout;
        }

        /// <summary>
        /// Gets the authentication method.
        /// </summary>
        public WebAuthenticationMethod? AuthenticationMethod
        {
            get; private set;
        }

        /// <summary>
        /// Gets the web client chat room user limit.
        /// </summary>
        public int? ChatRoomUserLimit
        {
            get; private set;
        }

        /// <summary>
        /// Gets the example user name (displayed in the help message on the Web Client's login page).
        /// </summary>
        public string ExampleUserName
        {
            get; private set;
        }

        /// <summary>
        /// Gets the save preferences interval in seconds.
        /// </summary>
        public int? SavePreferenceIntervalInSeconds
        {
            get; private set;
        }

        /// <summary>
        /// Gets the long polling timeout in seconds.
        /// </summary>
        public int? LongPollingTimeoutInSeconds
        {
            get; private set;
        }

        /// <summary>
        /// Gets the default user name on the Web Client login page.
        /// </summary>
        public string DefaultUserName
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether to use single sign-on (SSO) functionality.
        /// </summary>
        public bool? UseSso
        {
            get; private set;
        }

        /// <summary>
        /// Gets the URL to navigate to when viewing the Web Client's help.
        /// </summary>
        public string HelpUrl
        {
            get; private set;
        }

        /// <summary>
        /// Gets the URL of the content to display in the splash screen.
        /// </summary>
        public string SplashScreenUrl
        {
            get; private set;
        }

        /// <summary>
        /// Gets the name of the product as displayed in various places.
        /// </summary>
        public string ProductName
        {
            get; private set;
        }

        /// <summary>
        /// Gets the name of the platform on which the product runs (i.e. SharePoint 2013, SharePoint 2010, Enterprise).
        /// </summary>
        public string PlatformName
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether to use HTTPS instead of HTTP.
        /// </summary>
        public bool? UseHttps
        {
            get; private set;
        }

        /// <summary>
        /// Gets the TCP port to listen on.
        /// </summary>
        public int? Port
        {
            get; private set;
        }

        /// <summary>
        /// Gets the search criteria for the HTTPS certificate.
        /// </summary>
        public CertificateSearchCriteria HttpsCertificate
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether to support multiple, concurrent conversations.
        /// </summary>
        public bool? EnableThreading
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether to visualize that the user's have profile 
        /// pictures associated with Core Host chat messages.
        /// </summary>
        public bool? EnableProfilePictures
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether to allow the user to switch between the consumer 
        /// and enterprise chat views.
        /// </summary>
        public bool? EnableVersionSwitching
        {
            get; private set;
        }

        /// <summary>
        /// Gets the Web Client session timeout in seconds.
        /// </summary>
        public int? SessionTimeoutInSeconds
        {
            get; private set;
        }

        /// <summary>
        /// Gets the text to display in a welcome message to new users.
        /// </summary>
        public string WelcomeMessageText
        {
            get; private set;
        }

        /// <summary>
        /// Gets the link that will be clicked when new users see a welcome message.
        /// </summary>
        public string WelcomeMessageLink
        {
            get; private set;
        }

        /// <summary>
        /// Gets the client theme (if null use the default light theme).
        /// </summary>
        public WebClientTheme? Theme
        {
            get; private set;
        }

        /// <summary>
        /// Gets the client view (if null use the default view).
        /// </summary>
        public WebClientView? View
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether to logout the user if they are idle.
        /// </summary>
        public bool? LogoutWhenIdle
        {
            get; private set;
        }

        /// <summary>
        /// Gets the amount of time in seconds before a user is classified as idle and when
        /// the logout feature is enabled they should be logged out.
        /// </summary>
        public int? IdleTimeout
        {
            get; private set;
        }
    }
}
