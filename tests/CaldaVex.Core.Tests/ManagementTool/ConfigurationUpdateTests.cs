using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Configuration;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.General;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using CaldaVex.Core.Host.Data.Licensing;
using CaldaVex.Core.ManagementTool.Infrastructure;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.Tests.FrontEnd;
using Xunit;

namespace CaldaVex.Core.Tests.ManagementTool
{
    public class ConfigurationUpdateTests
    {
        [Fact]
        public async Task UpdateWhoseOperationsCannotBeBuiltIsRefused()
        {
            var log = new List<string>();
            var bundle = HostConfigurationWriterTests.CreateBundle();
            var package = new ConfigurationValidatorPackage(
                AutoDouble.Create<IDataValidator<LicenseCollection, LicenseValidationErrorCode>>(log),
                AutoDouble.Create<IDataValidator<ICertificate, CertificateValidationErrorCode>>(log),
                AutoDouble.Create<IDataValidator<ICertificate, CertificateValidationErrorCode>>(log),
                AutoDouble.Create<IUcmaConfigurationValidator>(log),
                AutoDouble.Create<IGeneralConfigurationValidator>(log),
                AutoDouble.Create<IConfigurationValidator>(log));
            var manager = new ConfigurationManager(
                AutoDouble.Create<IConfigurationLoader>(log, new Dictionary<string, Func<object[], object>>
                {
                    ["LoadConfigurationAsync"] = _ => Task.FromResult(new ConfigurationLoadResult(bundle, ConfigurationLoadStatus.LoadedFromCurrentVersion)),
                }),
                new ConfigurationUpdateSummaryBuilder(),
                AutoDouble.Create<IManagementOperationsBuilder>(log, new Dictionary<string, Func<object[], object>>
                {
                    ["BuildManagementOperations"] = _ => throw new ManagementOperationException("The certificate is not in the store."),
                }),
                AutoDouble.Create<IManagementOperationsRunner>(log),
                AutoDouble.Create<IConfigurationNormalizer>(log),
                AutoDouble.Create<IFirewallManager>(log),
                AutoDouble.Create<IConfigurationValidatorPackageFactory>(log, new Dictionary<string, Func<object[], object>>
                {
                    ["CreateConfigurationValidatorPackage"] = _ => package,
                }));
            await manager.LoadConfigurationAsync();

            // An update without operations would be committed as a save that saves nothing.
            Assert.Throws<ManagementOperationException>(() => manager.GetConfigurationUpdate(bundle));
            Assert.Equal(ConfigurationManagerState.LoadedAndUpToDate, manager.State);
        }
    }
}
