using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Infrastructure
{
    // Provides certificate management functionality such as finding certificates and managing their settings
    // 
    // Implements: ICertificateManager
    internal sealed class CertificateManager : ICertificateManager
    {
        // Path of the private key directory of the local machine's Personal certificate store relative to the special
        // CommonApplicationData folder
        private const string SharedApplicationDataPrivateKeyDirectoryPath = "Microsoft\\Crypto\\RSA\\MachineKeys";


        // Provides utilities for X509 certificates
        private readonly ICertificateUtilities certificateUtilities;

        // Utilities for managing files and directories
        private readonly IFileUtilities fileUtilities;


        // Initializes a new instance of the CertificateManager class
        // 
        // certificateUtilities: Utilities for X509 certificates
        // fileUtilities: Utilities for managing files
        public CertificateManager(ICertificateUtilities certificateUtilities, IFileUtilities fileUtilities)
        {
            AssertionHelper.NotNull(certificateUtilities, nameof(certificateUtilities));
            AssertionHelper.NotNull(fileUtilities, nameof(fileUtilities));
            this.certificateUtilities = certificateUtilities;
            this.fileUtilities = fileUtilities;
        }


        // Gets all certificates in the Personal certificate store for this device
        // 
        // Returns: All certificates in the Personal certificate store for this device
        public IEnumerable<ICertificate> GetAllPersonalCertificates()
        {
            // Only the local machine's Personal store is read; certificates in the current user's
            // store are not listed.
            return certificateUtilities.GetAllCertificates(StoreName.My, StoreLocation.LocalMachine);
        }


        // Finds certificate matching the specified criteria
        // 
        // findType: Type of the specified findValue
        // findValue: Search criteria
        // storeName: Name of store to search
        // storeLocation: Store location to search
        // 
        // Returns: Certificate matching specified criteria, null if not found
        public ICertificate GetCertificate(X509FindType findType, string findValue, StoreName storeName, StoreLocation storeLocation)
        {
            return certificateUtilities.GetCertificate(findType, findValue, storeName, storeLocation);
        }


        // Gets whether the specified account has full rights to the private key of the specified certificate
        // 
        // certificate: Certificate to check account has private key rights on
        // account: Account to check private key rights of
        // 
        // Returns: Whether the specified account has full rights to the private key of the specified certificate
        public bool HasFullAccessRightsToPrivateKey(ICertificate certificate, IWindowsAccount account)
        {
            AssertionHelper.NotNull(certificate, nameof(certificate));
            AssertionHelper.NotNull(account, nameof(account));

            // This throws CertificateRetrievalException when no key file exists, so the check does
            // not return false for a missing key; the exception reaches the caller.
            string privateKeyFilePath = GetPrivateKeyFilePath(certificate);

            Logger.Verbose(
                "Determining rights to private key of account '{0}' on certificate '{1}' by inspecting file at '{2}'.",
                account,
                certificate,
                privateKeyFilePath
            );

            // Access is judged from the permissions on the key file itself, not from any API on
            // the certificate.
            return fileUtilities.HasFullRightsPermissions(privateKeyFilePath, account);
        }


        // Adds full rights to the specified account to the private key of the specified certificate
        // 
        // certificate: Certificate to grant full access to its private key
        // account: Account to grant full access to certificate's private key to
        public void GrantFullAccessRightsToPrivateKey(ICertificate certificate, IWindowsAccount account)
        {
            AssertionHelper.NotNull(certificate, nameof(certificate));
            AssertionHelper.NotNull(account, nameof(account));

            string privateKeyFilePath = GetPrivateKeyFilePath(certificate);

            Logger.Verbose(
                "Granting full rights to private key of account '{0}' on certificate '{1}' by granting permissions on file at '{2}'.",
                account,
                certificate,
                privateKeyFilePath
            );

            // Permissions are granted on the key file, so the change takes effect only for keys
            // stored under the machine keys directory.
            fileUtilities.GrantFullRightsPermissions(privateKeyFilePath, account);
        }


        // Gets the path to the private key file of the specified certificate
        // 
        // certificate: Certificate to get private key file path of
        // 
        // Returns: Path to the private key file of the specified certificate
        private string GetPrivateKeyFilePath(ICertificate certificate)
        {
            AssertionHelper.NotNull(certificate, nameof(certificate));

            // The container name is used directly as the file name inside the machine keys
            // directory.
            string privateKeyName = certificateUtilities.GetUniquePrivateKeyContainerName(certificate);

            Logger.Verbose(
                "Determining path of private key file for certificate '{0}' by searching for key file name '{1}'.",
                certificate,
                privateKeyName
            );

            string commonApplicationDataFolder = fileUtilities.GetSpecialFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // The key directory is built from the CommonApplicationData folder plus a fixed
            // relative path, so only keys in that one directory are found.
            string machineKeysDirectoryPath = fileUtilities.GetCombinedPath(commonApplicationDataFolder, SharedApplicationDataPrivateKeyDirectoryPath);
            string certificatePrivateKeyFilePath = fileUtilities.GetCombinedPath(machineKeysDirectoryPath, privateKeyName);

            Logger.Verbose(
                "Attempting to locate private key file of certificate '{0}' in machine keys directory at path '{1}'.",
                certificate,
                certificatePrivateKeyFilePath
            );
            
            bool desiredKeyExists = fileUtilities.Exists(certificatePrivateKeyFilePath);

            // Only this one location is checked; a key stored anywhere else counts as not found.
            if (desiredKeyExists)
                return certificatePrivateKeyFilePath;

            throw new CertificateRetrievalException("Could not locate private key file of certificate as no matching file exists.");
        }
    }
}
