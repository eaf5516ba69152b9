namespace CaldaVex.Core.ManagementTool.Infrastructure {
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.ManagementTool.Model;
    using System.Management;
    using CaldaVex.Core.Common.Identity;

    /// <summary>
    /// Finds the logon account of a service through WMI.
    /// </summary>
    internal static class WindowsServiceInterop
    {
        #region Static Fields

        private static readonly IWindowsAccountFactory AccountFactory = new WindowsAccountFactory();

        #endregion

        #region Static Methods

        #region Methods

        public static IWindowsAccount GetLogOnAccountForService(string serviceName)
        {
            AssertionHelper.NotNull(serviceName, "serviceName");
            // We go the long way here as the service controller does not always provide identity information 
            // correctly (such as built in accounts such as NETWORK SERVICE).
            var escapedServiceName = serviceName.Replace("\\", "\\\\").Replace("'", "\\'");
            var path = "Win32_Service.Name='" + escapedServiceName + "'";
            using (var service = new ManagementObject(new ManagementPath(path))) {
                // If WMI has no StartName, or it is not a string, a null name goes to the factory.
                return AccountFactory.CreateWindowsAccount(service.GetPropertyValue("StartName") as string);
            }
        }

        #endregion
        #endregion
    }
}
