#region Using Directives

using System.Collections.Generic;

#endregion

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V193.Model
{
   /// <summary>
   ///    Represents the configuration information for the web client feature in a feature set.
   ///    Added in <see cref="CaldaVex.Core.ManagementTool.Persistence.Configuration.XmlConfigurationSchema.V193" />.
   /// </summary>
   internal sealed class WebClientFeatureConfiguration
   {
      #region Constructors

      /// <summary>
      ///    Initialises a new instance of the <see cref="WebClientFeatureConfiguration" /> class.
      /// </summary>
      /// <param name="longPollingSessionTimeoutInSeconds">
      ///    The value of <see cref="LongPollingSessionTimeoutInSeconds" />.
      /// </param>
      /// <param name="disableHttps">
      ///    The value of <see cref="DisableHttps" />.
      /// </param>
      /// <param name="port">
      ///    The value of <see cref="Port" />.
      /// </param>
      /// <param name="httpsCertificate">
      ///    The value of <see cref="HttpsCertificate" />.
      /// </param>
      /// <param name="sessionTimeoutInSeconds">
      ///    The value of <see cref="SessionTimeoutInSeconds" />.
      /// </param>
      /// <param name="authenticationMechanisms">
      ///    The value of <see cref="AuthenticationMechanisms" />.
      /// </param>
      /// <param name="windowsAuthenticationProtocol">
      ///    The value of <see cref="WindowsAuthenticationProtocol" />.
      /// </param>
      /// <param name="preAuthenticatedHttpHeaderName">
      ///    The value of <see cref="PreAuthenticatedHttpHeaderName" />.
      /// </param>
      /// <param name="authenticationTokenSigningCertificate">
      ///    The value of <see cref="AuthenticationTokenSigningCertificate" />.
      /// </param>
      /// <param name="logOffRedirectUrl">
      ///    The value of <see cref="LogOffRedirectUrl" />.
      /// </param>
      /// <param name="authenticationFailureRedirectUrl">
      ///    The value of <see cref="AuthenticationFailureRedirectUrl" />.
      /// </param>
      /// <param name="isAuthenticationMechanismSelectionEnabled">
      ///    The value of <see cref="IsAuthenticationMechanismSelectionEnabled" />.
      /// </param>
      /// <param name="webServiceBasePath">
      ///    The value of <see cref="WebServiceBasePath" />.
      /// </param>
      public WebClientFeatureConfiguration(int? longPollingSessionTimeoutInSeconds,
         bool? disableHttps, int? port, CertificateSearchCriteria httpsCertificate, int? sessionTimeoutInSeconds,
         IEnumerable<AuthenticationMechanism> authenticationMechanisms,
         WindowsAuthenticationProtocol? windowsAuthenticationProtocol, string preAuthenticatedHttpHeaderName,
         CertificateSearchCriteria authenticationTokenSigningCertificate, string logOffRedirectUrl,
         string authenticationFailureRedirectUrl, bool? isAuthenticationMechanismSelectionEnabled,
         string webServiceBasePath)
      {
         // Every value is stored exactly as passed, with no validation or defaulting here. A null
         // nullable value stays null, so consumers must handle the unset case themselves.
         LongPollingSessionTimeoutInSeconds = longPollingSessionTimeoutInSeconds;
         DisableHttps = disableHttps;
         Port = port;
         HttpsCertificate = httpsCertificate;
         SessionTimeoutInSeconds = sessionTimeoutInSeconds;
         // The sequence reference is kept as given and not materialised. A lazily evaluated
         // argument would be re-enumerated on every read of AuthenticationMechanisms. A null
         // argument gives a null property, not an empty sequence.
         AuthenticationMechanisms = authenticationMechanisms;
         WindowsAuthenticationProtocol = windowsAuthenticationProtocol;
         // Null and empty are both kept as passed; the getter's documentation treats either as
         // "preauthenticated authentication off".
         PreAuthenticatedHttpHeaderName = preAuthenticatedHttpHeaderName;
         AuthenticationTokenSigningCertificate = authenticationTokenSigningCertificate;
         LogOffRedirectUrl = logOffRedirectUrl;
         AuthenticationFailureRedirectUrl = authenticationFailureRedirectUrl;
         // Kept even when fewer than two mechanisms are supplied; nothing here checks it against
         // AuthenticationMechanisms.
         IsAuthenticationMechanismSelectionEnabled = isAuthenticationMechanismSelectionEnabled;
         WebServiceBasePath = webServiceBasePath;
      }

      #endregion

      #region Public Instance Properties

      /// <summary>
      ///    Gets the length of time in seconds after which a long poll should time out if no events are received. This can be
      ///    used to prevent a client keeping a long poll open indefinitely if a firewall sits between it and the server.
      /// </summary>
      public int? LongPollingSessionTimeoutInSeconds
      {
         // No range is enforced, so zero, negative or very large values reach consumers unchanged.
         get;
      }

      /// <summary>
      ///    Gets whether or not to disable https. Disabling https will mean that the connection will not be secured and may
      ///    expose sensitive data.
      /// </summary>
      public bool? DisableHttps
      {
         // Null here is distinct from false: the instance cannot tell "not specified" from "HTTPS
         // explicitly enabled".
         get;
      }

      /// <summary>
      ///    Gets the port to listen on.
      /// </summary>
      public int? Port
      {
         // Any int is accepted, including values outside the TCP port range 0 to 65535.
         get;
      }

      /// <summary>
      ///    Gets the definition of the https certificate.
      /// </summary>
      public CertificateSearchCriteria HttpsCertificate
      {
         get;
      }

      /// <summary>
      ///    Gets the session expiry time in seconds.
      /// </summary>
      public int? SessionTimeoutInSeconds
      {
         // Seconds, like LongPollingSessionTimeoutInSeconds; no range check is applied to either.
         get;
      }

      /// <summary>
      ///    Gets the authentication mechanisms.
      /// </summary>
      public IEnumerable<AuthenticationMechanism> AuthenticationMechanisms
      {
         // Read-only property, but the underlying collection is whatever object the caller
         // supplied.
         get;
      }

      /// <summary>
      ///    Gets the protocol to use for windows authentication. The 'Negotiate' option will try to use Kerberos authentication
      ///    first, then fall back to NTLM if this fails. Kerberos uses the server's SPN and credentials to authenticate users,
      ///    whereas NTLM uses the server's own Windows logon credentials to authenticate users.
      /// </summary>
      public WindowsAuthenticationProtocol? WindowsAuthenticationProtocol
      {
         get;
      }

      /// <summary>
      ///    Gets the header used by preauthenticated authentication . Empty or null value means preauthenticated authentication is
      ///    turned off.
      /// </summary>
      public string PreAuthenticatedHttpHeaderName
      {
         get;
      }

      /// <summary>
      ///    Gets the certificate used for authentication token signing for increased security.
      /// </summary>
      public CertificateSearchCriteria AuthenticationTokenSigningCertificate
      {
         // A separate criteria object from HttpsCertificate; the two may be null independently.
         get;
      }

      /// <summary>
      ///    Gets the string containing the fully qualified URL to redirect the user's browser to after a log off. When not
      ///    provided the user is redirected to the logged out page.
      /// </summary>
      public string LogOffRedirectUrl
      {
         // Stored as a raw string; nothing here checks that it is a fully qualified URL.
         get;
      }

      /// <summary>
      ///    Gets the string containing the fully qualified URL to redirect the user's browser to after an authentication
      ///    failure. When not provided the user is redirected to the authentication failed page.
      /// </summary>
      public string AuthenticationFailureRedirectUrl
      {
         get;
      }

      /// <summary>
      ///    Gets whether or not the authentication mechanism can be specified by the client. It can only be used if multiple
      ///    <see cref="AuthenticationMechanisms" /> have been set. It allows a client to specify the authentication mechanism to
      ///    use using a query parameter. This is useful when testing authentication as it allows different authentication
      ///    mechanisms to be tested without changing the server's default settings.
      /// </summary>
      public bool? IsAuthenticationMechanismSelectionEnabled
      {
         get;
      }

      /// <summary>
      ///    Gets the base path for web service virtual servers to allow multiple installations of CaldaVex to run off the same
      ///    virtual server.
      /// </summary>
      public string WebServiceBasePath
      {
         // Stored as given, so null, empty or unnormalised paths pass through unchanged.
         get;
      }

      #endregion
   }
}
