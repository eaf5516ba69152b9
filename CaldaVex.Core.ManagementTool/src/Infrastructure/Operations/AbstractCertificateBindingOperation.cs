/*
 * Base for operations that add or remove a TLS certificate binding on one port, validating and
 * storing the manager, port and thumbprint that subclasses use.
 */
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Network;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Infrastructure.Operations
{
	internal abstract class AbstractCertificateBindingOperation : AbstractConditionalManagementOperation
	{
		protected AbstractCertificateBindingOperation( ICertificateBindingManager certificateBindingManager, int port,
		                                               string certificateThumbprint )
		{
			// Checking here makes both subclasses fail at construction on a null manager or
			// thumbprint or an out-of-range port, instead of failing during execution.
			AssertionHelper.NotNull( certificateBindingManager, "certificateBindingManager" );
			AssertionHelper.NotNull( certificateThumbprint, "certificateThumbprint" );
			NetworkAssertionHelper.ValidPort( port, "port" );

			CertificateBindingManager = certificateBindingManager;
			Port = port;
			CertificateThumbprint = certificateThumbprint;
		}

		/// <summary>
		/// Being a security operation, it is skipped by the runner when security operations are not
		/// to be executed.
		/// </summary>
		public override bool IsSecurityOperation { get { return true; } }

		public int Port { get; private set; }

		public string CertificateThumbprint { get; private set; }

		protected ICertificateBindingManager CertificateBindingManager { get; private set; }
	}
}
