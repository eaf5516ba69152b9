using System.Linq;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.AddIns;
using CaldaVex.Core.Host.Data.Configuration.FoundationApi;
using CaldaVex.Core.Host.Data.Configuration.General;
using CaldaVex.Core.Host.Data.Configuration.GroupAliases;
using CaldaVex.Core.Host.Data.Configuration.Media;
using CaldaVex.Core.Host.Data.Configuration.Mobile;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using CaldaVex.Core.Host.Data.Configuration.Web;
using CaldaVex.Core.Host.Data.Licensing;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Persistence;
using Xunit;

namespace CaldaVex.Core.Tests.ManagementTool
{
    public class ConfigurationValidationTests
    {
        internal static object[] Validate(ReadOnlyConfiguration configuration, params ModuleIdentifier[] modules)
        {
            var conversationHistoryPolicy = new UcmaConfigurationConversationHistoryPolicy();
            var packageFactory = new ConfigurationValidatorPackageFactory(
                new LicenseDataValidatorFactory(),
                new ServerSslCertificateValidatorFactory(),
                new TokenSigningCertificateValidatorFactory(),
                new UcmaConfigurationValidatorFactory(),
                new GeneralConfigurationValidatorFactory(),
                new GroupAliasesConfigurationValidatorFactory(),
                new ConfigurationValidatorFactory(new WebModuleConfigurationValidator(), new MobileModuleConfigurationValidator(), new AddInsConfigurationValidator(), new FoundationApiModuleConfigurationValidator(), new GeneralManagementConfigurationValidator(), new FoundationApiManagementConfigurationValidator(), new CallRoutingConfigurationValidator(), modules),
                new ModuleConfigurationDependencyPolicyProvider().GetFeatureConfigurationDependencyPolicy(modules),
                new GeneralConfigurationPolicy(),
                new UcmaConfigurationPolicy(conversationHistoryPolicy, new UcmaConfigurationExchangeConnectivityPolicy(conversationHistoryPolicy)),
                new GroupAliasesConfigurationPolicy());

            return packageFactory.CreateConfigurationValidatorPackage(configuration).ConfigurationValidator.Validate(configuration).ToArray();
        }

        private static GeneralValidationErrorCode[] ValidateGeneralSettings(ReadOnlyConfiguration configuration)
        {
            return Validate(configuration, ModuleIdentifier.PrivateApi).OfType<ValidationError<GeneralValidationErrorCode>>().Select(error => error.ErrorCode).ToArray();
        }

        [Fact]
        public void BrokenSettingIsReported()
        {
            var configuration = HostConfigurationWriterTests.CreateConfiguration();
            Assert.DoesNotContain(GeneralValidationErrorCode.InformationServicePortNotValid, ValidateGeneralSettings(configuration));

            ((CloneableGeneralConfiguration)configuration.General).InfoServicePort = 70000;

            Assert.Contains(GeneralValidationErrorCode.InformationServicePortNotValid, ValidateGeneralSettings(configuration));
        }
    }
}
