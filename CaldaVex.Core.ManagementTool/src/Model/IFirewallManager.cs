using CaldaVex.Core.Common.Network;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	///     Describes a facility for managing a local computer based firewall.
	/// </summary>
	/// <remarks>
	///     The implementation can only be used from a process which has been granted administrative privileges.
	/// </remarks>
	internal interface IFirewallManager
	{
		/// <summary>
		///     Gets a value indicating whether the firewall is enabled.
		/// </summary>
		/// <value>
		///     <c>true</c> if the firewall is enabled, otherwise <c>false</c>.
		/// </value>
		bool IsEnabled { get; }

		/// <summary>
		///     Gets a value indicating whether this instance is initialized.
		///     Top-level methods on this implementation should
		///     be used when <c>true</c>.
		/// </summary>
		/// <value>
		///     <c>true</c> if this instance is initialized; otherwise, <c>false</c>.
		/// </value>
		bool IsInitialized { get; }

		/// <summary>
		///     Check if an image against a port is already allowed through the firewall.
		/// </summary>
		/// <param name="imagePath">The path of the application against which the exemption applies.</param>
		/// <param name="port">The port to check for allowance.</param>
		/// <returns>
		///     <c>true</c> if the port is already allowed through the firewall, otherwise <c>false</c>.
		/// </returns>
		/// <exception cref="FirewallException">Could not check if the firewall is allowing the port due to an unexpected problem.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="port" />  is not between <see cref="Ports.Min" /> and <see cref="Ports.Max" />.</exception>
		bool IsAllowed( string imagePath, int port );

		/// <summary>
		///     Adds a new allowed firewall exemption over TCP.
		/// </summary>
		/// <param name="ruleName">The name of the new firewall rule.</param>
		/// <param name="port">The firewall port rule to set.</param>
		/// <exception cref="FirewallException">An exemption could not be added due an unexpected problem.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="port" />  is not between <see cref="Ports.Min" /> and <see cref="Ports.Max" />.</exception>
		void AddAllowedPort( string ruleName, int port );

		/// <summary>
		///     Removes a firewall exemption over TCP.
		/// </summary>
		/// <param name="port">The firewall port rule to remove.</param>
		/// <exception cref="FirewallException">An exemption could not be removed due an unexpected problem.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="port" />  is not between <see cref="Ports.Min" /> and <see cref="Ports.Max" />.</exception>
		/// <exception cref="FirewallException"><paramref name="port" /> is not allowed by this firewall rule.</exception>
		void RemoveAllowedPort( int port );
	}
}
