/*
 * Removes the certificate binding on a port and is the rollback of AddCertificateBindingOperation.
 * It runs when the given thumbprint is bound there, or when the binding check itself fails. It is
 * recoverable, so if it fails the runner logs a warning and continues with the remaining
 * operations, and its own rollback is the empty operation.
 */
using System;
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Infrastructure.Operations
{
	internal sealed class RemoveCertificateBindingOperation : AbstractCertificateBindingOperation
	{
		public RemoveCertificateBindingOperation( ICertificateBindingManager certificateBindingManager, int port,
		                                          string certificateThumbprint )
			: base( certificateBindingManager, port, certificateThumbprint ) {}


		public override bool IsRecoverable { get { return true; } }

		public override bool ShouldExecute
		{
			get
			{
				try
				{
					return CertificateThumbprint != null && CertificateBindingManager.IsBound( Port, CertificateThumbprint );
				}
				catch ( CertificateBindingException )
				{
					// An inconclusive check counts as bound, so the unbind is attempted anyway.
					return true;
				}
			}
		}

		public override string ToString()
		{
			return
				string.Format(
				              "[RemoveCertificateBindingOperation: CertificateThumbprint='{0}', Port='{1}']",
				              CertificateThumbprint, Port );
		}

		protected override IManagementOperation GetRollbackManagementOperation()
		{
			return EmptyOperation.Operation;
		}

		protected override void DoExecute()
		{
			try
			{
				// Unbinds by port alone; the thumbprint is used only in the check and log text, so
				// whatever certificate is bound to the port at this moment is removed.
				CertificateBindingManager.UnbindCertificate( Port );
				Logger.Info( "Unbound certificate with thumbprint '{0}' from port '{1}'.",
				             CertificateThumbprint, Port );
			}
			catch ( Exception ex )
			{
				// Every failure, whatever its type, is wrapped into ManagementOperationException,
				// which the rollback loop catches and logs.
				throw new ManagementOperationException(
				                                       string.Format(
				                                                     "Could not unbind certificate with thumbprint '{0}' from port '{1}'. See the inner exception for details.",
				                                                     CertificateThumbprint, Port ), ex );
			}
		}
	}
}
