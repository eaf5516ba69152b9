using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.ManagementTool;
using CaldaVex.Core.ManagementTool.Persistence;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V194;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model;
using CaldaVex.Core.Tests.FrontEnd;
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

        [Theory]
        [InlineData("16.7", 12)]
        [InlineData("16.9", 11)]
        public async Task StagedConfigurationOfVersion16IsReadByItsOwnReader(string version, int upgrades)
        {
            var environment = new InMemoryConfigurationEnvironment();
            environment.Files["staging.config"] =
                "<configuration version=\"" + version + "\"><settings>" +
                "<add key=\"global.service.serviceinfo.port\" value=\"8123\"/>" +
                "<add key=\"connector.ucma.servername\" value=\"pool.example.test\"/>" +
                "<add key=\"connector.ucma.certificatethumbprint\" value=\"0A1B2C\"/>" +
                "</settings></configuration>";

            var result = await CreateExistingConfigurationReader().ReadAsync(environment);

            Assert.Equal("pool.example.test", result.Data.UcmaAdaptor.ServerName);
            Assert.Equal(upgrades, result.ExecutedOperations.OfType<UpgradeOperationDescription>().Count());
        }

        [Fact]
        public async Task StagedUcmaSecurityDisabledFlagTurnsTransportSecurityOff()
        {
            var environment = new InMemoryConfigurationEnvironment();
            environment.Files["staging.config"] =
                "<configuration version=\"2.14\"><settings>" +
                "<add key=\"connector.ucma.certificatethumbprint\" value=\"0A1B2C\"/>" +
                "<add key=\"debug.connector.ucma.security.disabled\" value=\"true\"/>" +
                "</settings></configuration>";

            var result = await CreateExistingConfigurationReader().ReadAsync(environment);

            Assert.True(result.Data.UcmaAdaptor.IsUntrustedConnectionTransportSecurityDisabled);
        }

        [Fact]
        public async Task WebClientWithoutTokenSigningCertificateIsUpgradedWithoutOne()
        {
            var environment = new InMemoryConfigurationEnvironment();
            environment.Files["staging.config"] =
                "<configuration version=\"17.1\"><settings>" +
                "<add key=\"global.service.serviceinfo.port\" value=\"8123\"/>" +
                "<add key=\"connector.ucma.servername\" value=\"pool.example.test\"/>" +
                "</settings></configuration>";

            var result = await CreateExistingConfigurationReader().ReadAsync(environment);

            Assert.Equal(8123, result.Data.General.InfoServicePort);
            Assert.Null(result.Data.WebClientFeature.AuthenticationTokenSigningCertificate);
        }

        [Fact]
        public async Task StagedConfigurationWithoutProxyBypassListLoadsWithTheDefaultList()
        {
            var environment = new InMemoryConfigurationEnvironment();
            var template = HostConfigurationTemplates.Read("staging.config");
            environment.Files[Path.Combine("Templates", "staging.config")] = template;
            environment.Files["staging.config"] = template
                .Replace("version=\"19.4\"", "version=\"19.3\"")
                .Replace("value=\"8181\"", "value=\"8123\"")
                .Replace("<add key=\"global.httpproxy.bypasslist\" value=\"\" />", "");
            var messages = new List<string>();
            var createDefaultReader = typeof(ConfigurationLoaderSaverFactory).GetMethod("CreateDefaultConfigurationReader", BindingFlags.NonPublic | BindingFlags.Static);
            var provider = new DefaultConfigurationProvider<ConfigurationBundle>((IReader<IConfigurationEnvironment, ConfigurationBundle>)createDefaultReader.Invoke(null, null), environment);
            var loader = new ConfigurationLoader<ConfigurationBundle>(CreateExistingConfigurationReader(), environment, provider,
                new ConfigurationEntityToModelEntityConverter(provider, AutoDouble.Create<CaldaVex.Core.ManagementTool.Model.ICertificateManager>(new List<string>())), AutoDouble.Create<IMessageDisplayService>(messages));

            var result = await loader.LoadConfigurationAsync();

            Assert.Empty(messages);
            Assert.Equal(CaldaVex.Core.ManagementTool.Model.ConfigurationLoadStatus.UpgradedFromPreviousVersion, result.LoadStatus);
            Assert.Equal(8123, result.Configuration.General.InfoServicePort);
            Assert.Empty(result.Configuration.General.ProxyBypassList);
        }
    }
}
