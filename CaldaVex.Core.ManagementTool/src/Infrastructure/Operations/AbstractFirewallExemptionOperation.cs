/*
 * Base for operations that add or remove a firewall port exemption, holding the manager, port,
 * executable path and rule name the subclasses use.
 */
using CaldaVex.Core.Common.Network;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Infrastructure.Operations
{
	internal abstract class AbstractFirewallExemptionOperation : AbstractConditionalManagementOperation
	{
		/// <summary>
		/// Arguments are stored as given, without the checks the certificate binding base performs.
		/// </summary>
		protected AbstractFirewallExemptionOperation( IFirewallManager firewallManager, int port, string executablePath,
		                                              string ruleName )
		{
			FirewallManager = firewallManager;
			Port = port;
			ExecutablePath = executablePath;
			RuleName = ruleName;
		}

		/// <summary>
		/// Counted as a security operation, so it is skipped when security operations are disabled.
		/// </summary>
		public override bool IsSecurityOperation
		{
			get { return true; }
		}

		public int Port { get; private set; }

		/// <summary>
		/// Used in the allowance check and log text; the firewall calls themselves receive only the
		/// port, plus the rule name when adding.
		/// </summary>
		public string ExecutablePath { get; private set; }

		public string RuleName { get; private set; }

		protected IFirewallManager FirewallManager { get; private set; }
	}
}
