using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.Media;
using CaldaVex.Core.Host.Data.Configuration.Mobile;
using CaldaVex.Core.Host.Data.Configuration.Web;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Persistence;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V194;
using CaldaVex.Core.Tests.Host;
using Xunit;
using V194Model = CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model;

namespace CaldaVex.Core.Tests.ManagementTool
{
    public class HostConfigurationWriterTests
    {
        internal sealed class NoSaver : IConfigurationSaver
        {
            public void SaveConfiguration(ReadOnlyConfiguration configuration, IEnumerable<ModuleIdentifier> enabledModules)
            {
            }
        }

        internal static ConfigurationBundle CreateBundle()
        {
            return new ConfigurationBundle(
                new CloneableFoundationApiModuleConfiguration { SecurityDisabled = true, SearchChannelsTimeout = TimeSpan.FromSeconds(30) },
                new CloneableGeneralConfiguration
                {
                    InfoServicePort = 8123,
                    LogFileLocation = "logs",
                    AdminConfigurableModalities = AdminConfigurableModalities.InstantMessaging,
                    ProxyAddress = "",
                    ProxyBypassList = new List<string>(),
                    AdvancedConfiguration = new Dictionary<string, string>(),
                },
                new CloneableUcmaAdaptorConfiguration { ServerName = "pool.example.test", ServerPort = 5061, LocalPreferencesRepositoryDirectory = "preferences", PrivateFileTransferCacheDirectory = "cache", ExchangeAutodiscoverUrls = new string[0], GroupChatPoolAddresses = new string[0] },
                new CloneableMobileModuleConfiguration { DatabaseConnectionString = "" },
                new CloneableWebModuleConfiguration(),
                new CloneableAddInsConfiguration { AddInRewriteRules = new Dictionary<string, string>() },
                new CloneableCallRoutingConfiguration { IceServers = new IceServerConfiguration[0] },
                new CloneableGroupAliasesConfiguration { DatabaseConnectionString = "" });
        }

        internal static ReadOnlyConfiguration ToReadOnly(ConfigurationBundle bundle)
        {
            return new ReadOnlyConfiguration(bundle.FoundationApiFeature, bundle.General, bundle.UcmaAdaptor, bundle.MobileChatFeature, bundle.WebClientFeature, bundle.AddIns, bundle.CallRouting, bundle.GroupAliases);
        }

        internal static ReadOnlyConfiguration CreateConfiguration() => ToReadOnly(CreateBundle());

        [Fact]
        public void SavedConfigurationIsWrittenAsTheHostConfiguration()
        {
            var environment = new InMemoryConfigurationEnvironment();
            HostConfigurationTemplates.AddTo(environment);
            var writer = new HostConfigurationWriter(new ConfigFileWriterFactory(), new EffectiveMobileModuleConfigurationResolver(), "host", "19.3", new BasePathNormalizer());
            var saver = new ConfigurationSaver<V194Model.ConfigurationBundle, V194Model.Module>(new[] { writer }, new ModelEntityToConfigurationEntityConverter(), environment);

            saver.SaveConfiguration(CreateConfiguration(), new[] { ModuleIdentifier.PrivateApi });

            var settings = XDocument.Parse(environment.Files[Path.Combine("host", "CaldaVex.Core.Host.exe.config")])
                .Descendants("appSettings").Single().Elements("add")
                .ToDictionary(element => (string)element.Attribute("key"), element => (string)element.Attribute("value"));
            Assert.Equal("19.3", settings["configuration.version"]);
            Assert.Equal("privateapi", settings["global.service.modules"]);
            Assert.Equal("8123", settings["global.service.serviceinfo.port"]);
            Assert.Equal("pool.example.test", settings["connector.ucma.servername"]);
            Assert.True(environment.Files.ContainsKey(Path.Combine("host", "Config", "log.config")));
        }

        [Fact]
        public void ConfigurationSavedIntoTheHostFolderLeavesAHostThatStarts()
        {
            // A copy of the host's build folder: the exe, the exe.config its build writes and the Config folder it ships
            // are beside the test assembly.
            var built = AppDomain.CurrentDomain.BaseDirectory;
            var folder = Path.Combine(Path.GetTempPath(), "cvx-host-folder-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Config"));
            try
            {
                foreach (var name in new[] { "CaldaVex.Core.Host.exe", "CaldaVex.Core.Host.exe.config", Path.Combine("Config", "log.config") })
                {
                    File.Copy(Path.Combine(built, name), Path.Combine(folder, name));
                }

                var environment = new InMemoryConfigurationEnvironment();
                HostConfigurationTemplates.AddTo(environment);
                var writer = new HostConfigurationWriter(new ConfigFileWriterFactory(), new EffectiveMobileModuleConfigurationResolver(), folder, "19.3", new BasePathNormalizer());
                var saver = new ConfigurationSaver<V194Model.ConfigurationBundle, V194Model.Module>(new[] { writer }, new ModelEntityToConfigurationEntityConverter(), environment);
                saver.SaveConfiguration(CreateConfiguration(), new[] { ModuleIdentifier.PrivateApi });
                foreach (var file in environment.Files.Where(file => file.Key.StartsWith(folder, StringComparison.Ordinal)))
                {
                    File.WriteAllText(file.Key, file.Value);
                }

                var configuration = BackEnd.ReadConfiguration(Path.Combine(folder, "CaldaVex.Core.Host.exe"), new Dictionary<string, string>());
                Assert.Equal(new[] { ModuleIdentifier.PrivateApi }, configuration.Modules);
                Assert.Equal(8123, configuration.General.InfoServicePort);
                Assert.Equal("pool.example.test", configuration.Ucma.ServerName);
                var written = XDocument.Load(Path.Combine(folder, "CaldaVex.Core.Host.exe.config"));
                Assert.Equal(BindingRedirects(XDocument.Load(Path.Combine(built, "CaldaVex.Core.Host.exe.config"))), BindingRedirects(written));
                Assert.Contains(written.Descendants("listeners").Elements("add"), listener => (string)listener.Attribute("type") == "System.Diagnostics.ConsoleTraceListener");
                Assert.Single(XDocument.Load(Path.Combine(folder, "Config", "log.config")).Descendants("listeners").Elements("add"),
                    listener => (string)listener.Attribute("name") == "Rolling FlatFile TraceListener");
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        ///     The binding redirects of an exe.config: each assembly's name with the version it is redirected to.
        /// </summary>
        private static IEnumerable<string> BindingRedirects(XDocument exeConfiguration)
        {
            XNamespace binding = "urn:schemas-microsoft-com:asm.v1";
            return exeConfiguration.Descendants(binding + "dependentAssembly")
                .Select(assembly => (string)assembly.Element(binding + "assemblyIdentity").Attribute("name") + " " + (string)assembly.Element(binding + "bindingRedirect").Attribute("newVersion"))
                .OrderBy(redirect => redirect, StringComparer.Ordinal)
                .ToList();
        }
    }
}
