namespace CaldaVex.Core.Host
{
    using System;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;
    using System.ServiceModel;
    using System.ServiceModel.Web;

    using CaldaVex.Core.Common.Identity;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.FrontEnd.UserServices.Session;
    using CaldaVex.Core.Host.Data.Configuration;
    using CaldaVex.Core.Host.Data.Configuration.Mobile;
    using CaldaVex.Core.Host.Modules.Mobile.Services;
    using Microsoft.IdentityModel.Tokens;

    /// <summary>
    ///     Step 5, with the mobile module: the mobile identification service, which issues the log-on tokens that the
    ///     mobile module's log-on token handler checks.
    /// </summary>
    internal sealed partial class Startup
    {
        private const string MobileLogOnTokenAudience = "mobile";

        private static readonly TimeSpan LogOnTokenLifetime = TimeSpan.FromHours(1);

        /// <summary>
        ///     Starts the mobile module's web services: the identification service and the file transfer service.
        /// </summary>
        private void StartMobileServices(IUserServicesSessionsManager sessionsManager)
        {
            var identificationService = OpenIdentificationService(configuration.Mobile);
            if (identificationService != null)
            {
                Started("the mobile identification service", identificationService);
            }

            Started("the mobile file transfer service", OpenFileTransferService(configuration.Mobile, CreateFileTransferService(sessionsManager)));
        }

        /// <summary>
        ///     Opens the mobile identification service on mobile.identificationservice.port, over TLS with the
        ///     certificate mobile.identificationservice.certificatethumbprint names unless its security is disabled.
        ///     Its tokens carry the mobile module's identity claims (user name, then password) and are signed with the
        ///     token signing certificate; without that certificate and its private key the service is not opened and null is
        ///     returned.
        /// </summary>
        internal static ServiceHost OpenIdentificationService(IReadOnlyMobileModuleConfiguration mobile)
        {
            var thumbprint = mobile.AuthenticationTokenSigningCertificateThumbprint;
            var certificate = FindCertificate(thumbprint);
            if (certificate == null || !certificate.X509Certificate.HasPrivateKey)
            {
                Logger.Warn("The token signing certificate '{0}' is not in a personal certificate store with its private key; the mobile identification service is not started.", thumbprint);
                return null;
            }

            var claimTypes = new MobileModuleConfigurationDependencyPolicy().ExpectedIdentityClaimTypes.ToArray();
            var tokenProvider = new JsonWebTokenProvider(TokenIssuer, MobileLogOnTokenAudience, new X509SecurityKey(certificate.X509Certificate), LogOnTokenLifetime);
            var secured = !mobile.IdentificationServiceSecurityDisabled;
            var address = new Uri(string.Format("http{0}://{1}:{2}/HostIdentificationService/", secured ? "s" : string.Empty,
                new EffectiveMobileModuleConfigurationResolver().GetPublicHostname(mobile, Environment.MachineName), mobile.IdentificationServicePort));

            var host = OpenWebServiceHost(new HostIdentificationService(tokenProvider, claimTypes[0], claimTypes[1]), typeof(HostIdentificationService), address,
                new WebHttpBinding(secured ? WebHttpSecurityMode.Transport : WebHttpSecurityMode.None) { Name = "mobileHostIdentificationServiceBindingConfig" },
                secured ? mobile.IdentificationServiceCertificateThumbprint : null);
            Logger.Info("Opened the mobile identification service at '{0}'.", address);
            return host;
        }

        /// <summary>
        ///     Opens a web service at the given address with one endpoint of the given binding, over TLS with the
        ///     certificate of the local machine's personal store that the thumbprint names, if one is given.
        /// </summary>
        private static ServiceHost OpenWebServiceHost(object service, Type contract, Uri address, WebHttpBinding binding, string certificateThumbprint)
        {
            var host = new WebServiceHost(service, address);
            host.AddServiceEndpoint(contract, binding, string.Empty);
            if (certificateThumbprint != null)
            {
                host.Credentials.ServiceCertificate.SetCertificate(StoreLocation.LocalMachine, StoreName.My, X509FindType.FindByThumbprint, certificateThumbprint);
            }

            host.Open();
            return host;
        }
    }
}
