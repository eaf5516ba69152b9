namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V36.Model {
    /// <summary>
    /// Contains the saved staging configuration settings relating to the Web Client feature.
    /// </summary>
    internal sealed class WebClientFeatureConfiguration {
        /// <summary>
        /// Initialises a new instance of the <see cref="WebClientFeatureConfiguration"/> class.
        /// </summary>
        /// <param name="authenticationMethod">The type of logon credential authentication.</param>
        /// <param name="chatRoomUserLimit">The maximum number of users allowed in a chat room.</param>
        /// <param name="exampleUserName">An example user name to be displayed in the login page.</param>
        /// <param name="savePreferencesIntervalInSeconds">The interval in seconds on which the server will save back user preferences.</param>
        /// <param name="longPollingTimeoutInSeconds">Time in seconds to wait before a long poll event from the client records an absent (false) response. This value should always be less than the network timeout.</param>
        /// <param name="defaultUserName">The default user name displayed on the login page.</param>
        /// <param name="useSso">A flag indicating whether web client should authenticate requests with SSO.</param>
        /// <param name="helpUrl">The help URL.</param>
        /// <param name="splashScreenUrl">The splash screen URL.</param>
        /// <param name="productName">The product name displayed in webclient for corporate identification purposes.</param>
        /// <param name="platformName">The platform name the webclient is currently running on for corporate identification purposes.</param>
        /// <param name="useHttps">Whether HTTPS is used.</param>
        /// <param name="port">The port.</param>
        /// <param name="httpsCertificate">The HTTPS certificate.</param>
        /// <param name="enableThreading">If <c>true</c>, thread support is enabled.</param>
        /// <param name="enableProfilePictures">If <c>true</c>, profile pictures are enabled.</param>
        /// <param name="enableVersionSwitching">If <c>true</c>, version switching is enabled.</param>
        /// <param name="sessionTimeoutInSeconds">The session timeout in seconds.</param>
        /// <param name="welcomeMessageText">The welcome message text.</param>
        /// <param name="welcomeMessageLink">The welcome message link.</param>
        /// <param name="theme">The theme.</param>
        /// <param name="view">The view.</param>
        /// <param name="logoutWhenIdle">Whether users are logged out when idle.</param>
        /// <param name="idleTimeout">The idle timeout in seconds.</param>
        public WebClientFeatureConfiguration(
                WebAuthenticationMethod? authenticationMethod
               , int? chatRoomUserLimit
               , string exampleUserName
               , int? savePreferencesIntervalInSeconds
               , int? longPollingTimeoutInSeconds
               , string defaultUserName
               , bool? useSso
               , string helpUrl
               , string splashScreenUrl
               , string productName
               , string platformName
               , bool? useHttps
               , int? port
               , CertificateSearchCriteria httpsCertificate
        ,bool? enableThreading
        , bool? enableProfilePictures
        , bool? enableVersionSwitching
        ,int? sessionTimeoutInSeconds
        , string welcomeMessageText
        , string welcomeMessageLink
        , WebClientTheme? theme
        , WebClientView? view
        , bool? logoutWhenIdle
        , int? idleTimeout
            ) {
            
            // Each argument maps to one property. The parameter savePreferencesIntervalInSeconds
            // is stored as SavePreferenceIntervalInSeconds, without the 's'.
            this.AuthenticationMethod = authenticationMethod;
            this.ChatRoomUserLimit = chatRoomUserLimit;
            this.ExampleUserName = exampleUserName;
            this.SavePreferenceIntervalInSeconds = savePreferencesIntervalInSeconds;
            // The long polling timeout is documented as having to stay below the network timeout.
            this.LongPollingTimeoutInSeconds = longPollingTimeoutInSeconds;
            this.DefaultUserName = defaultUserName;
            this.UseSso = useSso;
            this.HelpUrl = helpUrl;
            this.SplashScreenUrl = splashScreenUrl;
            this.ProductName = productName;
            this.PlatformName = platformName;
            this.UseHttps = useHttps;
            // A null port stands for the default port: 80 when UseHttps is false and 443 when it
            // is true.
            this.Port = port;
            // A certificate is still needed when UseHttps is false, because it signs and encrypts
            // the authentication ticket sent to web clients.
            this.HttpsCertificate = httpsCertificate;
            this.EnableThreading = enableThreading;
            this.EnableProfilePictures = enableProfilePictures;
            this.EnableVersionSwitching = enableVersionSwitching;
            // Both the session timeout and the idle timeout are in seconds, so 1800 means 30
            // minutes.
            this.SessionTimeoutInSeconds = sessionTimeoutInSeconds;
            this.WelcomeMessageText = welcomeMessageText;
            this.WelcomeMessageLink = welcomeMessageLink;
            this.Theme = theme;
            this.View = view;
            this.LogoutWhenIdle = logoutWhenIdle;
            // IdleTimeout only takes effect when LogoutWhenIdle is true.
            this.IdleTimeout = idleTimeout;
        }

        /// <summary>
        /// Gets the type of logon credential authentication the server expects clients to use.
        /// </summary>
        public WebAuthenticationMethod? AuthenticationMethod { get; private set; }

        /// <summary>
        /// Gets the maximum number of users allowed in a chat room.
        /// </summary>
        public int? ChatRoomUserLimit { get; private set; }

        /// <summary>
        /// Gets the an example user name to be displayed in the login page.
        /// </summary>
        /// <remarks>
        /// <para>This value is optional. If this value is null, the page will display an example that combines the values used for the 
        /// <b>DefaultUserName</b> setting and the value of <see cref="ICaldaVexConfiguration.UcmaDomain"/>, if provided.</para>
        /// <para>In many scenarios, administrative users will have a logon name that contains a '.' separator (i.e. <b>x.y</b>).
        /// If your deployment supports such users it is recommended that you also supply an example name that contains the same kind
        /// of separator to help them logon.
        /// </para>
        /// </remarks>
        public string ExampleUserName { get; private set; }

        /// <summary>
        /// Gets the interval, in seconds, on which the server will save back user preferences.
        /// </summary>
        /// <value>
        /// The interval in seconds on which the server will save back user preferences.
        /// </value>
        public int? SavePreferenceIntervalInSeconds { get; private set; }
        
        /// <summary>
        /// Gets the time in seconds to wait before a long poll event from the client records an absent (false) response. This value should always be
        /// less than the network timeout.
        /// </summary>
        /// <value>
        /// The long polling timeout in seconds.
        /// </value>
        public int?  LongPollingTimeoutInSeconds { get; private set; }

        /// <summary>
        /// Gets the default user name display on the login page.
        /// </summary>
        /// <remarks>
        /// <para>If <c>null</c>, the page will use the name 'user'.</para>
        /// <para>Example: If <b>UcmaDomain</b> is <c>mydomain.com</c> and the <b>DefaultUser</b> have been set to
        /// the values <c>myuser</c> and <c>my-user</c>, the login textbox will display example text <c>myuser@mydomain.com</c>
        /// </para>
        /// </remarks>
        public string DefaultUserName { get; private set; }

        /// <summary>
        /// Gets a value indicating whether web client should authenticate requests with SSO.
        /// </summary>
        /// <remarks>
        /// <c>true</c> if web client should authenticate requests with SSO; <c>false</c> otherwise.
        /// </remarks>
        public bool? UseSso { get; private set; }

        /// <summary>
        /// Gets the help URL.
        /// </summary>
        /// <remarks>
        /// This value is optional.  If not provided then no help URL will be displayed when the webclient loads.
        /// </remarks>
        public string HelpUrl { get; private set; }

        /// <summary>
        /// Gets the splash screen URL.
        /// </summary>
        /// <remarks>
        /// This value is optional.  If not provided then no splash screen URL will be displayed when the webclient loads.
        /// </remarks>
        public string SplashScreenUrl { get; private set; }

        /// <summary>
        /// Gets the product name displayed in webclient for corporate identification purposes.
        /// </summary>
        /// <remarks>
        /// This value is optional.  If not provided then the product name defined by the underlying platform, i.e. Lync/Skype, will be used.
        /// </remarks>
        public string ProductName { get; private set; }

        /// <summary>
        /// Gets the platform name the webclient is currently running on for corporate identification purposes.
        /// </summary>
        /// <remarks>
        /// This value is optional.  If not provided then the platform name will default to Lync or Skype.
        /// </remarks>
        public string PlatformName { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to use HTTPS or not.
        /// Note: This value indicates that an embedded web server is accepting requests over HTTPS. You may still use a front end web server to
        /// act as a proxy to provide access over HTTPS, however that should not have any bearing on this setting.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [use HTTPS]; otherwise, <c>false</c>.
        /// </value>
        public bool? UseHttps { get; private set; }

        /// <summary>
        /// Gets the port.
        /// </summary>
        /// <value>
        /// The port specified for HTTP or HTTPS, based upon the <see cref="UseHttps"/> setting. If the default port of 80 or 443 is used
        /// respectively, then this parameter can be null. If you specify a port, you are indicating that you wish to use another port instead
        /// of the default.
        /// </value>
        public int? Port { get; private set; }

        /// <summary>
        /// Gets the HTTPS certificate.
        /// </summary>
        /// <value>
        /// The HTTPS certificate.
        /// </value>
        /// <remarks>
        /// A certificate is still required if <see cref="UseHttps" /> is <c>false</c>, and in this case, just
        /// like when using HTTPS, it will be used to sign-and-encrypt the authentication ticket sent to web clients.
        /// </remarks>
        public CertificateSearchCriteria HttpsCertificate { get; private set; }

        /// <summary>
        /// Gets a value indicating whether thread support is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if thread support is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool? EnableThreading { get; private set; }

        /// <summary>
        /// Gets a value indicating whether profile pictures are enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if profile pictures are enabled, otherwise, <c>false</c>.
        /// </value>
        public bool? EnableProfilePictures { get; private set; }

        /// <summary>
        /// Gets the indication of whether switching to WCF is enabled in web client.
        /// </summary>
        /// <value><c>True</c> if switching to WCF is enabled in web client, <c>false</c> otherwise.</value>
        public bool? EnableVersionSwitching { get; private set; }

        /// <summary>
        /// Gets the webclient session timeout in seconds.
        /// </summary>
        /// <value>The webclient session timeout in seconds.</value>
        public int? SessionTimeoutInSeconds { get; private set; }

        /// <summary>
        /// Gets a welcome message text to display to users upon login.
        /// </summary>
        /// <value>The welcome message.</value>
        public string WelcomeMessageText { get; private set; }

        /// <summary>
        /// Gets a welcome message link to display to users upon login.
        /// </summary>
        /// <value>The welcome message link.</value>
        public string WelcomeMessageLink { get; private set; }

        /// <summary>
        /// Gets the theme to use in the web client.
        /// </summary>
        /// <value>The theme.</value>
        public WebClientTheme? Theme { get; private set; }

        /// <summary>
        /// Gets the preferred view of the webclient upon user login.
        /// </summary>
        /// <value>The view.</value>
        public WebClientView? View { get; private set; }

        /// <summary>
        /// Gets a value indicating whether idle detection is enabled and the user should be automatically logged out after
        /// the provided idle timeout.
        /// </summary>
        /// <value>The is logout when idle.</value>
        public bool? LogoutWhenIdle { get; private set; }

        /// <summary>
        /// Gets the period of inactivity (in seconds) after which the user should automatically be logged out
        /// (only if idle detection is enabled).
        /// </summary>
        /// <value>The idle timeout.</value>
        public int? IdleTimeout { get; private set; }
    }
}
