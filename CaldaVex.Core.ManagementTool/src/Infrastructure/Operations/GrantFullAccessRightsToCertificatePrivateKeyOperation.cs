/*
 * Grants a Windows account full access rights to a certificate's private key, as a conditional
 * management operation. ShouldExecute decides whether the grant is needed: it skips the local
 * system account and any account that already holds full rights, and it answers false after
 * logging if that check fails with a certificate retrieval or file system error. DoExecute hands
 * the grant to the certificate manager and wraps the same two exception types in
 * ManagementOperationException. The operation reports itself as a security action and returns the
 * shared empty operation as its rollback.
 */
namespace CaldaVex.Core.ManagementTool.Infrastructure.Operations
{
    #region Using Directives

    using CaldaVex.Core.Common.Configuration;
    using CaldaVex.Core.Common.Identity;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.ManagementTool.Model;
    using CaldaVex.Core.ManagementTool.Properties;

    #endregion

    /// <summary>
    /// Defines the operation to grant full access rights to the certificate private key.
    /// </summary>
    internal sealed class GrantFullAccessRightsToCertificatePrivateKeyOperation : AbstractConditionalManagementOperation
    {
        #region Fields

        private readonly ICertificateManager certificateManager;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new GrantFullAccessRightsToCertificatePrivateKeyOperation instance
        /// </summary>
        public GrantFullAccessRightsToCertificatePrivateKeyOperation(ICertificateManager certificateManager, IWindowsAccount account, ICertificate certificate)
        {
            AssertionHelper.NotNull(certificateManager, "certificateManager");
            AssertionHelper.NotNull(account, "account");
            AssertionHelper.NotNull(certificate, "certificate");

            this.certificateManager = certificateManager;
            Certificate = certificate;
            Account = account;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the certificate.
        /// </summary>
        public ICertificate Certificate { get; private set; }

        /// <summary>
        /// Gets the account whose permissions are applied.
        /// </summary>
        public IWindowsAccount Account { get; private set; }

        /// <summary>
        /// Gets the flag which indicates whether the operation performs a security action.
        /// </summary>
        public override bool IsSecurityOperation
        {
            get
            {
                // Always true, because changing who can reach a private key is a security action.
                return true;
            }
        }

        /// <summary>
        /// Gets the flag which indicates whether the operation should be executed.
        /// </summary>
        public override bool ShouldExecute
        {
            get
            {
                try
                {
                    // The && short-circuits, so for the local system account the certificate
                    // manager is never queried. An ordinary account that already has full rights
                    // also yields false.
                    return !Account.IsLocalSystem && !certificateManager.HasFullAccessRightsToPrivateKey(Certificate, Account);
                }
                catch (CertificateRetrievalException exception)
                {
                    // Only these two exception types are caught; any other exception propagates
                    // out of the property. A failed inspection is logged, and the operation is
                    // then treated as not needed, so the grant is skipped rather than aborting the
                    // caller.
                    Logger.Error("Failed to determine permissions for account '{0}' on private key certificate '{1}'. See the inner exception for details.", exception, Account, Certificate);
                }
                catch (FileSystemException exception)
                {
                    Logger.Error("Failed to determine permissions for account '{0}' on private key of certificate '{1}'. See the inner exception for details.", exception, Account, Certificate);
                }

                // Reached only after one of the caught exceptions, because the try block returns
                // on its success path.
                return false;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the text representation of the operation.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[GrantFullAccessRightsToCertificatePrivateKeyOperation: Certificate='{0}', Account='{1}']", Certificate, Account);
        }

        /// <summary>
        /// Executes the operation.
        /// </summary>
        protected override void DoExecute()
        {
            try
            {
                // Failures here are not swallowed as they are in ShouldExecute. Both exception
                // types are rethrown as ManagementOperationException with the original as the
                // inner exception, and the success message is logged only after the grant returns.
                certificateManager.GrantFullAccessRightsToPrivateKey(Certificate, Account);
                Logger.Info("Granted full rights permissions for user '{0}' to private key of certificate '{1}'.", Account, Certificate);
            }
            catch (CertificateRetrievalException exception)
            {
                throw new ManagementOperationException(string.Format("Could not grant full rights permissions for user '{0}' to private key of certificate '{1}'. See the inner exception for details.", Account, Certificate), exception);
            }
            catch (FileSystemException exception)
            {
                throw new ManagementOperationException(string.Format("Could not grant full rights permissions for user '{0}' to private key of certificate '{1}'. See the inner exception for details.", Account, Certificate), exception);
            }
        }

        /// <summary>
        /// Gets the rollback management operation. 
        /// </summary>
        protected override IManagementOperation GetRollbackManagementOperation()
        {
            // No compensating step is defined, so granted rights are not revoked through this
            // operation's rollback.
            return EmptyOperation.Operation;
        }

        #endregion
    }
}
