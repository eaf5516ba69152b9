namespace CaldaVex.Core.Host
{
    using System;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;

    using CaldaVex.Core.Common.Configuration;
    using CaldaVex.Core.Common.Identity;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.FrontEnd.UserServices;
    using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;
    using Microsoft.IdentityModel.Tokens;

    /// <summary>
    ///     Step 4: builds the repository translator of stored preferences and the token handlers: file and photo
    ///     download tokens are signed with a key of this process; log-on tokens are checked against the token
    ///     signing certificate the configuration names.
    /// </summary>
    internal sealed partial class Startup
    {
        internal const string TokenIssuer = "CaldaVex.Core.Host";

        private static readonly TimeSpan DownloadTokenLifetime = TimeSpan.FromHours(1);

        private IRepositoryTranslator repositoryTranslator;

        private IFileDownloadTokenHandler fileDownloadTokenHandler;

        private IUserPhotoDownloadTokenHandler userPhotoDownloadTokenHandler;

        private void BuildServices()
        {
            repositoryTranslator = new DataContractJsonRepositoryTranslator();
            var downloadKey = CreateProcessKey();
            fileDownloadTokenHandler = new FileDownloadTokenHandler(
                new JsonWebTokenProvider(TokenIssuer, "filedownload", downloadKey, DownloadTokenLifetime), new JsonWebTokenHandler(TokenIssuer, "filedownload", downloadKey));
            userPhotoDownloadTokenHandler = new UserPhotoDownloadTokenHandler(
                new JsonWebTokenProvider(TokenIssuer, "userphotodownload", downloadKey, DownloadTokenLifetime), new JsonWebTokenHandler(TokenIssuer, "userphotodownload", downloadKey));
            Logger.Info("Built repository translator '{0}' and file download token handler '{1}'.", repositoryTranslator, fileDownloadTokenHandler);
        }

        /// <summary>
        ///     Creates the handler of the log-on tokens of a module, which the module's identification service signs
        ///     with the token signing certificate (found by thumbprint in the machine's or the user's personal store).
        ///     Without that certificate no log-on token can be verified.
        /// </summary>
        internal static ITokenHandler CreateLogOnTokenHandler(string audience, string certificateThumbprint)
        {
            var certificate = FindCertificate(certificateThumbprint);
            if (certificate == null)
            {
                Logger.Warn("The token signing certificate '{0}' of '{1}' is not in a personal certificate store; no log-on token can be verified.", certificateThumbprint, audience);
                return new JsonWebTokenHandler(TokenIssuer, audience, CreateProcessKey());
            }

            return new JsonWebTokenHandler(TokenIssuer, audience, new X509SecurityKey(certificate.X509Certificate));
        }

        /// <summary>
        ///     Finds a certificate by thumbprint in the local machine's personal store, else in the user's.
        /// </summary>
        private static ICertificate FindCertificate(string thumbprint)
        {
            return FindCertificate(thumbprint, StoreLocation.LocalMachine) ?? FindCertificate(thumbprint, StoreLocation.CurrentUser);
        }

        /// <summary>
        ///     Finds a certificate by thumbprint in a personal store; a store that cannot be read holds none.
        /// </summary>
        private static ICertificate FindCertificate(string thumbprint, StoreLocation storeLocation)
        {
            try
            {
                return new CertificateUtilities().GetCertificate(X509FindType.FindByThumbprint, thumbprint, StoreName.My, storeLocation);
            }
            catch (CertificateRetrievalException ex)
            {
                Logger.Verbose("Could not search the personal certificate store at '{0}'.", ex, storeLocation);
                return null;
            }
        }

        /// <summary>
        ///     Creates a random signing key that lives as long as this process: an RSA key, as the token provider signs
        ///     with RSA-SHA256.
        /// </summary>
        internal static SecurityKey CreateProcessKey()
        {
            return new RsaSecurityKey(RSA.Create(2048));
        }
    }
}
