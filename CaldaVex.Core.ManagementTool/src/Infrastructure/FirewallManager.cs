namespace CaldaVex.Core.ManagementTool.Infrastructure {
    #region Using Directives

    using System;
    using System.Runtime.InteropServices;

    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.ManagementTool.Model;

    using NetFwTypeLib;

    #endregion

    /// <summary>
    /// Wraps the Windows Firewall COM manager for TCP port rules on the current profile.
    /// </summary>
    internal sealed class FirewallManager : IFirewallManager {
        #region Fields

        /// <summary>
        /// This CLSID is passed to Type.GetTypeFromCLSID to create the INetFwMgr COM object.
        /// </summary>
        private const string FirewallManagerClassId = "{304CE942-6E39-40D8-943A-B913C40C9CD4}";

        private readonly INetFwMgr manager;

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// A COM failure is logged rather than thrown, which leaves manager null and IsInitialized
        /// false. Callers must check IsInitialized before using any other member, or they will get
        /// a NullReferenceException.
        /// </summary>
        public FirewallManager() {
            try {
                var managerType = Type.GetTypeFromCLSID(new Guid(FirewallManagerClassId));
                // With "as", a created object that does not implement INetFwMgr leaves manager
                // null while IsInitialized is still set to true.
                this.manager = Activator.CreateInstance(managerType) as INetFwMgr;

                IsInitialized = true;
            } catch (COMException exception) {
                Logger.Error(
                    "Failed to initialize the Firewall manager. See the exception for details.",
                    exception);
            }
        }

        #endregion

        #region IFirewallManager Members

        /// <summary>
        /// Gets a value indicating if the firewall is enabled.
        /// </summary>
        public bool IsEnabled {
            get { return this.manager.LocalPolicy.CurrentProfile.FirewallEnabled; }
        }

        /// <summary>
        /// Gets a value indicating whether the manager is initialized.
        /// </summary>
        public bool IsInitialized {
            get;
        }

        /// <summary>
        /// Determine whether the application with the given <paramref name="imagePath"/> is allowed to listen on 
        /// the given <paramref name="port"/> through the firewall.
        /// </summary>
        /// <param name="imagePath">The path to the image for which to determine if it is allowed.</param>
        /// <param name="port">The port for which to determine if it is allowed for the given image.</param>
        /// <returns>
        /// <c>true</c> if the application with the given <paramref name="imagePath"/> is allows on the given 
        /// <paramref name="port"/>, otherwise <c>false</c>.
        /// </returns>
        public bool IsAllowed(string imagePath, int port) {
            object allowed;
            object restricted;
            // The null local address and the ANY IP version make the query cover every address and
            // both IP versions for TCP on this port.
            this.manager.IsPortAllowed(
                imagePath,
                NET_FW_IP_VERSION_.NET_FW_IP_VERSION_ANY,
                port,
                null,
                NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP,
                out allowed,
                out restricted);

            // The returned out value is the "allowed" result from IsPortAllowed. Casting to bool
            // throws if COM returns something other than a boolean.
            return (bool)allowed;
        }

        /// <summary>
        /// Add the TCP port with the given <paramref name="port"/> as an allowed port in the firewall.
        /// </summary>
        /// <param name="ruleName">The name to use for the created rule.</param>
        /// <param name="port">The port to allow.</param>
        public void AddAllowedPort(string ruleName, int port) {
            // A fresh FWOpenPort COM object is created for each rule. It is filled in first and
            // then added to the open-ports collection of the current profile.
            var managerType = Type.GetTypeFromProgID("HNetCfg.FWOpenPort");
            var portManager = (INetFwOpenPort)Activator.CreateInstance(managerType);

            portManager.Name = ruleName;
            portManager.Port = port;
            // NET_FW_SCOPE_ALL opens the port to traffic from any remote address.
            portManager.Scope = NET_FW_SCOPE_.NET_FW_SCOPE_ALL;
            portManager.IpVersion = NET_FW_IP_VERSION_.NET_FW_IP_VERSION_ANY;
            portManager.Protocol = NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP;
            portManager.Enabled = true;

            this.manager.LocalPolicy.CurrentProfile.GloballyOpenPorts.Add(portManager);
        }

        /// <summary>
        /// Remove the TCP port with the given <paramref name="port"/> from the allowed ports in the firewall.
        /// </summary>
        /// <param name="port">The prot to remove.</param>
        public void RemoveAllowedPort(int port) {
            // The rule is removed by port and TCP only, so ruleName plays no part in finding it.
            this.manager.LocalPolicy.CurrentProfile.GloballyOpenPorts.Remove(port, NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP);
        }

        #endregion
    }
}
