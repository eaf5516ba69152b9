using System;
using System.DirectoryServices.Protocols;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using CaldaVex.Core.Host.Data.Licensing;
using Xunit;

namespace CaldaVex.Core.Tests.Common
{
    public sealed class ActiveDirectorySearcherTests
    {
        [Fact]
        public async Task EnabledUsersCountFailsAsADiscoveryErrorWhenTheDirectoryCannotBeReached()
        {
            var searcherFactory = new LdapConnectionActiveDirectorySearcherFactory(new LdapConnectionFactory(), new ScheduledTaskTimerFactory(), TimeSpan.FromMinutes(10), OperationMonitor.EmptyOperationMonitor, OperationMonitor.EmptyOperationMonitor);

            // LocatorFlags is a 64-bit enum in the reference assemblies and a 32-bit one in Mono's, so a constant
            // compiled here would not fit Mono's; the value is made at run time instead.
            var anyServer = (LocatorFlags)Enum.Parse(typeof(LocatorFlags), "None");

            using (var searcher = searcherFactory.CreateActiveDirectorySearcher("localhost", GetClosedPort(), TimeSpan.FromSeconds(5), anyServer, "DC=example,DC=test"))
            {
                var provider = new UcmaEnabledUsersProviderFactory(new ActiveDirectorySearchFilterTemplateTransformer()).CreateEnabledUsersProvider(searcher, ActiveDirectoryConstants.DefaultSearchFilterTemplate);

                var exception = await Assert.ThrowsAsync<EnabledUsersDiscoveryException>(() => provider.CountEnabledUsersAsync());

                Assert.IsType<ActiveDirectoryException>(exception.InnerException);
            }
        }

        private static int GetClosedPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            return port;
        }
    }
}
