using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.Infrastructure
{
    // Provides an implementation of a windows service utility
    // 
    // Implements: IWindowsServiceInteropManager
    internal sealed class WindowsServiceInteropManager : IWindowsServiceInteropManager
    {
        // Account factory instance to use to create accounts
        private static readonly IWindowsAccountFactory AccountFactory = new WindowsAccountFactory();


        // Gets the log on account used by the specified service or the currently executing user if no service name is
        // supplied
        // 
        // serviceName: Service to get log on account for, or null to get the currently executing user
        // 
        // Returns: Account used by the specified service, or the currently executing user if no service name is
        // supplied
        public IWindowsAccount GetLogOnAccountForService(string serviceName)
        {
            // Null selects the current user, while an empty string is passed on as a service name.
            if (serviceName == null)
            {
                string localUserName = EnvironmentInfo.LocalUserName;

                Logger.Verbose(
                    "Resolving log on account name for currently executing user '{0}' as no service name has been supplied.",
                    localUserName
                );

                // The account is built from the user name alone, using one factory shared by all
                // instances.
                return AccountFactory.CreateWindowsAccount(localUserName);
            }

            return WindowsServiceInterop.GetLogOnAccountForService(serviceName);
        }
    }
}
