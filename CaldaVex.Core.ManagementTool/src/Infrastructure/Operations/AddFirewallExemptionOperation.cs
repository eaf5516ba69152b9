/*
 * Adds a TCP firewall exemption for a port when the firewall is initialized, enabled and not
 * already allowing the executable on that port; the rollback removes the exemption again.
 */
using System;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Infrastructure.Operations
{
	internal sealed class AddFirewallExemptionOperation : AbstractFirewallExemptionOperation
	{
		public AddFirewallExemptionOperation( IFirewallManager firewallManager, int port, string executablePath, string ruleName )
			: base( firewallManager, port, executablePath, ruleName )
		{
		}


		public override bool ShouldExecute
		{
			get
			{
				// Short-circuit order matters: IsAllowed is reached only when the manager is
				// initialized and the firewall enabled, so a disabled firewall skips the step
				// without querying rules.
				return FirewallManager.IsInitialized &&
				       FirewallManager.IsEnabled &&
				       !FirewallManager.IsAllowed( ExecutablePath, Port );
			}
		}

		public override string ToString()
		{
			return
				string.Format(
				              "[AddFirewallExemptionOperation: RuleName='{0}', Port='{1}', ExecutablePath='{2}']",
				              RuleName, Port, ExecutablePath );
		}

		protected override IManagementOperation GetRollbackManagementOperation()
		{
			return new RemoveFirewallExemptionOperation( FirewallManager, Port, ExecutablePath, RuleName );
		}

		protected override void DoExecute()
		{
			try
			{
				// The rule is added by name and port only; ExecutablePath takes part in the check
				// and the log line but is not passed here.
				FirewallManager.AddAllowedPort( RuleName, Port );
				Logger.Info( "Added firewall exemption rule '{0}' for port '{1}' and executable path '{2}'.",
				             RuleName, Port, ExecutablePath );
			}
			catch ( Exception ex )
			{
				// Any exception, not only FirewallException, is wrapped so the runner always sees
				// ManagementOperationException.
				throw new ManagementOperationException(
				                                       string.Format(
				                                                     "Could not add firewall exemption for port '{0}'. See the inner exception for details.",
				                                                     Port ), ex );
			}
		}
	}
}
