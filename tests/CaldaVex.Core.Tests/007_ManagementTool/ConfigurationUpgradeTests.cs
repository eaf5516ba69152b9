using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.ManagementTool.Persistence;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model;
using Xunit;

namespace CaldaVex.Core.Tests.ManagementTool
{
    public class ConfigurationUpgradeTests
    {
        internal static IReader<IConfigurationEnvironment, ConfigurationBundle> CreateExistingConfigurationReader()
        {
            var method = typeof(ConfigurationLoaderSaverFactory).GetMethod("CreateExistingConfigurationReader", BindingFlags.NonPublic | BindingFlags.Static);
            return (IReader<IConfigurationEnvironment, ConfigurationBundle>)method.Invoke(null, new object[] { "host" });
        }

        [Fact]
        public async Task OldestStagedConfigurationIsUpgradedToTheCurrentOne()
        {
            var environment = new InMemoryConfigurationEnvironment();
            environment.Files["staging.config"] =
                "<configuration version=\"2.6\"><settings>" +
                "<add key=\"global.service.serviceinfo.port\" value=\"8123\"/>" +
                "<add key=\"connector.gcc.ocsserverhost\" value=\"pool.example.test\"/>" +
                "<add key=\"global.service.privateapi.certificate.thumbprint\" value=\"0A1B2C\"/>" +
                "</settings></configuration>";

            var result = await CreateExistingConfigurationReader().ReadAsync(environment);

            Assert.Equal(8123, result.Data.General.InfoServicePort);
            Assert.Equal("pool.example.test", result.Data.UcmaAdaptor.ServerName);
            Assert.Equal(29, result.ExecutedOperations.OfType<UpgradeOperationDescription>().Count());
        }

        [Fact]
        public async Task HostFilesOlderThanStagedConfigurationAreUpgradedToTheCurrentOne()
        {
            var environment = new InMemoryConfigurationEnvironment();
            environment.Files[Path.Combine("host", "CaldaVex.Core.Host.exe.config")] =
                "<configuration><appSettings>" +
                "<add key=\"global.service.serviceinfo.port\" value=\"8123\"/>" +
                "<add key=\"connector.gcc.ocsserverhost\" value=\"pool.example.test\"/>" +
                "</appSettings></configuration>";
            environment.Files[Path.Combine("host", "Config", "log.config")] = HostConfigurationTemplates.LogConfig;
            environment.Files[Path.Combine("host", "Config", "wcfservices.config")] = HostConfigurationTemplates.WcfServices;
            environment.Files[Path.Combine("host", "Config", "wcfbindings.config")] = HostConfigurationTemplates.WcfBindings;
            environment.Files[Path.Combine("host", "Config", "wcfbehaviors.config")] =
                "<behaviors><serviceBehaviors><behavior name=\"httpsServiceBehavior\"><serviceCredentials>" +
                "<serviceCertificate findValue=\"0A1B2C\" x509FindType=\"FindByThumbprint\" storeLocation=\"LocalMachine\" storeName=\"My\"/>" +
                "</serviceCredentials></behavior></serviceBehaviors></behaviors>";

            var result = await CreateExistingConfigurationReader().ReadAsync(environment);

            Assert.Equal(8123, result.Data.General.InfoServicePort);
            Assert.Equal("pool.example.test", result.Data.UcmaAdaptor.ServerName);
            Assert.Equal(30, result.ExecutedOperations.OfType<UpgradeOperationDescription>().Count());
        }
    }
}
