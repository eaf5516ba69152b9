using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Identity;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// Represents a summary of what exactly configuration applications should otherwise make granular changes for.
	/// </summary>
	internal sealed class ConfigurationUpdateSummary
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationUpdateSummary"/> class.
		/// </summary>
		public ConfigurationUpdateSummary ()
		{
			// Every collection starts empty, so consumers can enumerate them without null checks;
			// an empty summary means no system changes.
			PortsToReserve = new List<Tuple<int, bool>>();
			PortReservationsToRemove = new List<string>();
			PortsToExemptFromFirewall = new List<int>();
			PortsToUnexemptFromFirewall = new List<int>();
			PortCertificateBindingsToAdd = new List<Tuple<int, string>>();
			PortCertificateBindingsToRemove = new List<int>();
			CertificatePrivateKeysToGrantFullAccessTo = new List<Tuple<string, IWindowsAccount>>();
			PathsToGrantWriteAccessTo = new List<string>();
		}

		#endregion Constructors

		#region Properties

		/*---------------------------------------------------------------------*/

		#region ConfigurationUpdateSummary Implementation

		/// <summary>
		/// Gets the ports to reserve with a property indicating if allow users is specified or otherwise if a specific
		/// account is specified.
		/// </summary>
		public ICollection<Tuple<int, bool>> PortsToReserve { get; }

		/// <summary>
		/// Gets the URLs to remove reservations for.
		/// </summary>
		public ICollection<string> PortReservationsToRemove { get; }

		/// <summary>
		/// Gets the ports to exempt from the firewall.
		/// </summary>
		public ICollection<int> PortsToExemptFromFirewall { get; }

		/// <summary>
		/// Gets the ports to end firewall exemptions for.
		/// </summary>
		public ICollection<int> PortsToUnexemptFromFirewall { get; }

		/// <summary>
		/// Gets the port certificate bindings to add with thumbprints.
		/// </summary>
		public ICollection<Tuple<int, string>> PortCertificateBindingsToAdd { get; }

		/// <summary>
		/// Gets the ports to remove certificate bindings from.
		/// </summary>
		public ICollection<int> PortCertificateBindingsToRemove { get; }

		/// <summary>
		/// Gets the certificate private keys to grant full access to.
		/// </summary>
		public ICollection<Tuple<string, IWindowsAccount>> CertificatePrivateKeysToGrantFullAccessTo { get; }

		/// <summary>
		///	Gets the paths to grant write access to.
		/// </summary>
		public ICollection<string> PathsToGrantWriteAccessTo { get; }

		/// <summary>
		/// Gets or sets the account to grant log-on as service rights to, irrespective of whether they have already
		/// been granted or not or whether the user needs them.
		///
		/// <para>
		/// May be <see langword="null"/> to not grant log-on as service rights.
		/// </para>
		/// </summary>
		public IWindowsAccount AccountToGrantLogOnAsServiceRights { get; set; }

		/// <summary>
		/// Gets or sets the account to add to the performance logging users group.
		///
		/// <para>
		/// May be <see langword="null"/> to not add an account performance logging users group membership.
		/// </para>
		/// </summary>
		public IWindowsAccount AccountToAssignPerformanceLoggingUsersGroupMembership { get; set; }

		#endregion ConfigurationUpdateSummary Implementation

		/*---------------------------------------------------------------------*/

		#endregion Properties
	}
}
