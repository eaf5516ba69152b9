/*
 * Removes the firewall exemption for a port, mirroring AddFirewallExemptionOperation: it runs only
 * when the firewall is initialized, enabled and currently allowing the executable on the port, it
 * is recoverable, and it rolls back by adding the rule again.
 */
using System;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Infrastructure.Operations
{
	internal sealed class RemoveFirewallExemptionOperation : AbstractFirewallExemptionOperation
	{
		public RemoveFirewallExemptionOperation( IFirewallManager firewallManager, int port, string executablePath, string ruleName )
			: base( firewallManager, port, executablePath, ruleName ) {}


		public override bool IsRecoverable { get { return true; } }

		public override bool ShouldExecute
		{
			get
			{
				// The last condition is the negation of the add operation's, so for the same
				// firewall state exactly one of the remove operation and its rollback add has work
				// to do.
				return FirewallManager.IsInitialized && FirewallManager.IsEnabled && FirewallManager.IsAllowed( ExecutablePath, Port );
			}
		}

		public override string ToString()
		{
			return
				string.Format(
				              "[RemoveFirewallExemptionOperation: RuleName='{0}', Port='{1}', ExecutablePath='{2}']",
				              RuleName, Port, ExecutablePath );
		}

		protected override IManagementOperation GetRollbackManagementOperation()
		{
			return new AddFirewallExemptionOperation( FirewallManager, Port, ExecutablePath, RuleName );
		}

		protected override void DoExecute()
		{
			try
			{
				// Removal is by port only; RuleName is kept so the rollback can add the rule again
				// under the same name.
				FirewallManager.RemoveAllowedPort( Port );
				Logger.Info( "Removed firewall exemption for port '{0}'.", Port );
			}
			catch ( Exception ex )
			{
				throw new ManagementOperationException(
				                                       string.Format(
				                                                     "Could not remove firewall exemption for port '{0}'. See the inner exception for details.",
				                                                     Port ), ex );
			}
		}
	}
}
