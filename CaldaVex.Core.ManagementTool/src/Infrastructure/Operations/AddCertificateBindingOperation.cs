/*
 * Binds a certificate to a port as one step of a management operation sequence. ShouldExecute
 * skips the step when this certificate is already bound, unless execution is forced, and treats a
 * failed check as needing execution. DoExecute refuses to replace any certificate already bound on
 * the port, then binds and logs; binding and certificate lookup failures are rethrown as
 * ManagementOperationException. The rollback is a RemoveCertificateBindingOperation for the same
 * port and thumbprint.
 */
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Network;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Infrastructure.Operations
{
	internal sealed class AddCertificateBindingOperation : AbstractCertificateBindingOperation
	{
		/// <summary>
		/// When true, the step runs even if the binding check reports this certificate already
		/// bound.
		/// </summary>
		private readonly bool forceExecution;

		public AddCertificateBindingOperation( ICertificateBindingManager certificateBindingManager, int port, string certificateThumbprint, bool forceExecution )
			: base( certificateBindingManager, port, certificateThumbprint )
		{
			this.forceExecution = forceExecution;
		}


		public override bool ShouldExecute
		{
			get
			{
				try
				{
					// Example: with forceExecution false and IsBound true this gives false, so
					// Execute logs and returns; IsBound throwing CertificateBindingException gives
					// true.
					return forceExecution || !CertificateBindingManager.IsBound( Port, CertificateThumbprint );
				}
				catch ( CertificateBindingException )
				{
					return true;
				}
			}
		}

		public override string ToString()
		{
			return
				string.Format(
				              "[AddCertificateBindingOperation: CertificateThumbprint='{0}', Port='{1}']",
				              CertificateThumbprint, Port );
		}

		protected override void DoExecute()
		{
			try
			{
				// Check if we are about to overwrite a binding, because you can only have one certificate bound at a time.
				// In this case, we will fail the operation to prevent accidentally overwriting a binding and causing problems
				// for another user.
				var existingCertificate = CertificateBindingManager.GetCertificate( Port );
				if ( existingCertificate != null )
				{
					// This exception is not caught by the handlers below, so it reaches the caller
					// unwrapped; because any existing binding lands here, a forced run on a port
					// already holding this same certificate also throws.
					throw new ManagementOperationException(
					                                       string.Format(
					                                                     "Cannot bind certificate as a different certificate has been bound to port '{0}'.",
					                                                     Port ) );
				}

				CertificateBindingManager.BindCertificate( Port, CertificateThumbprint );
				Logger.Info( "Bound certificate with thumbprint '{0}' to port '{1}'.", CertificateThumbprint, Port );
			}
			catch ( CertificateBindingException ex )
			{
				throw new ManagementOperationException(
				                                       string.Format(
				                                                     "Could not bind certificate with thumbprint '{0}' to port '{1}'. See the inner exception for details.",
				                                                     CertificateThumbprint, Port ), ex );
			}
			catch ( CertificateRetrievalException ex )
			{
				throw new ManagementOperationException(
				                                       string.Format(
				                                                     "Could not bind certificate with thumbprint '{0}' to port '{1}'. See the inner exception for details.",
				                                                     CertificateThumbprint, Port ), ex );
			}
		}

		protected override IManagementOperation GetRollbackManagementOperation()
		{
			// The rollback unbinds only if its own check finds this thumbprint bound on the port,
			// or if that check fails.
			return new RemoveCertificateBindingOperation( CertificateBindingManager, Port, CertificateThumbprint );
		}
	}
}
