using System.IO;
using System.Linq;
using System.Security.Principal;
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.Mobile;
using CaldaVex.Core.ManagementTool.Infrastructure;
using CaldaVex.Core.ManagementTool.Infrastructure.Operations;
using CaldaVex.Core.ManagementTool.Model;
using Xunit;

namespace CaldaVex.Core.Tests.ManagementTool
{
    public class PortChangeOperationsTests
    {
        private sealed class ServiceAccount : IWindowsAccount, IWindowsServiceInteropManager
        {
            public string UserName => "NT AUTHORITY\\NETWORK SERVICE";

            public bool IsLocalSystem => false;

            public WindowsAccountSecurityIdentifier SecurityIdentifier => new WindowsAccountSecurityIdentifier(new SecurityIdentifier(WellKnownSidType.NetworkServiceSid, null));

            public IWindowsAccount GetLogOnAccountForService(string serviceName) => this;
        }

        private sealed class NoFirewall : IFirewallManager
        {
            public bool IsEnabled => false;

            public bool IsInitialized => false;

            public bool IsAllowed(string imagePath, int port) => false;

            public void AddAllowedPort(string ruleName, int port)
            {
            }

            public void RemoveAllowedPort(int port)
            {
            }
        }

        [Fact]
        public void ChangedPortMovesTheUrlReservationAndFirewallExemption()
        {
            var oldConfiguration = HostConfigurationWriterTests.CreateBundle();
            var newConfiguration = HostConfigurationWriterTests.CreateBundle();
            newConfiguration.General.InfoServicePort = 8124;
            var certificateManager = new CertificateManager(new CertificateUtilities(), new FileUtilities());
            var builder = new ManagementOperationsBuilder(new ModuleIdentifier[0], new HostConfigurationWriterTests.NoSaver(), new NoFirewall(), new UrlManager(), new CertificateBindingManager(certificateManager), new FileUtilities(), certificateManager, new AccountPrivilegesManager(), new ServiceAccount(), new EffectiveMobileModuleConfigurationResolver(), new LocalGroupMembershipManager(new LocalGroupManagementUtilities()), "host/CaldaVex.Core.Host.exe", "host", "CaldaVex.Core.Host");

            var operations = builder.BuildManagementOperations(HostConfigurationWriterTests.ToReadOnly(newConfiguration), oldConfiguration).ToList();

            var reservation = operations.OfType<ChangeUrlReservationOperation>().First();
            Assert.Equal(8123, reservation.OldReservation.Port);
            Assert.Equal(8124, reservation.NewReservation.Port);
            Assert.Equal(8123, operations.OfType<RemoveFirewallExemptionOperation>().Single().Port);
            Assert.Contains(operations.OfType<AddFirewallExemptionOperation>(), operation => operation.Port == 8124);
            Assert.IsType<SaveConfigurationOperation>(operations.Last());
        }

        [Fact]
        public void DirectoriesMadeUnderTheHostFolderGetWriteRights()
        {
            var certificateManager = new CertificateManager(new CertificateUtilities(), new FileUtilities());
            var builder = new ManagementOperationsBuilder(new ModuleIdentifier[0], new HostConfigurationWriterTests.NoSaver(), new NoFirewall(), new UrlManager(), new CertificateBindingManager(certificateManager), new FileUtilities(), certificateManager, new AccountPrivilegesManager(), new ServiceAccount(), new EffectiveMobileModuleConfigurationResolver(), new LocalGroupMembershipManager(new LocalGroupManagementUtilities()), "host/CaldaVex.Core.Host.exe", "host", "CaldaVex.Core.Host");

            var operations = builder.BuildManagementOperations(HostConfigurationWriterTests.CreateConfiguration(), null).ToList();

            var grantedPaths = operations.OfType<GrantWritePermissionsOperation>().Select(operation => operation.Path).ToList();
            Assert.Contains(Path.Combine("host", "preferences"), grantedPaths);
            Assert.Contains(Path.Combine("host", "cache"), grantedPaths);
        }
    }
}
