using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.ManagementTool;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Persistence;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V194;
using CaldaVex.Core.Tests.FrontEnd;
using Xunit;
using V194Model = CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model;

namespace CaldaVex.Core.Tests.ManagementTool
{
    public class DefaultConfigurationTests
    {
        [Fact]
        public async Task DefaultConfigurationLoadsFromTheShippedTemplateAndValidates()
        {
            var environment = new InMemoryConfigurationEnvironment();
            environment.Files[Path.Combine("Templates", "staging.config")] = HostConfigurationTemplates.Read("staging.config");
            var messages = new List<string>();
            var createDefaultReader = typeof(ConfigurationLoaderSaverFactory).GetMethod("CreateDefaultConfigurationReader", BindingFlags.NonPublic | BindingFlags.Static);
            var provider = new DefaultConfigurationProvider<V194Model.ConfigurationBundle>((IReader<IConfigurationEnvironment, V194Model.ConfigurationBundle>)createDefaultReader.Invoke(null, null), environment);
            var loader = new ConfigurationLoader<V194Model.ConfigurationBundle>(ConfigurationUpgradeTests.CreateExistingConfigurationReader(), environment, provider,
                new ConfigurationEntityToModelEntityConverter(provider, AutoDouble.Create<ICertificateManager>(new List<string>())), AutoDouble.Create<IMessageDisplayService>(messages));

            var result = await loader.LoadConfigurationAsync();

            Assert.Equal(ConfigurationLoadStatus.Defaulted, result.LoadStatus);
            var configuration = HostConfigurationWriterTests.ToReadOnly(result.Configuration);
            var errors = ConfigurationValidationTests.Validate(configuration, ModuleIdentifier.MobileChat, ModuleIdentifier.PrivateApi, ModuleIdentifier.FoundationApi);

            // Only what the site alone knows is left to the administrator (licence, servers, host names, certificates,
            // super user); every value the template sets passes its rule.
            Assert.NotEmpty(errors);
            Assert.All(errors, error => Assert.Matches("Error Code='\\w+Not(Specified|Supplied)'", error.ToString()));
            Assert.Empty(messages);
        }
    }
}
