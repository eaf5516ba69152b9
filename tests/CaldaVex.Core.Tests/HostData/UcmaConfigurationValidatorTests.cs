using System;
using System.Linq;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.General;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using Xunit;

namespace CaldaVex.Core.Tests.HostData
{
    public class UcmaConfigurationValidatorTests
    {
        private static UcmaValidationErrorCode[] Validate(UcmaAdaptorConfiguration configuration, GeneralConfiguration generalConfiguration)
        {
            var conversationHistoryPolicy = new UcmaConfigurationConversationHistoryPolicy();
            var ucmaPolicy = new UcmaConfigurationPolicy(conversationHistoryPolicy, new UcmaConfigurationExchangeConnectivityPolicy(conversationHistoryPolicy));
            var validator = new UcmaConfigurationValidatorFactory().CreateUcmaConfigurationValidator(new MobileModuleConfigurationDependencyPolicy(), ucmaPolicy, configuration, new GeneralConfigurationPolicy(), generalConfiguration);
            return validator.Validate(configuration).Select(error => error.ErrorCode).ToArray();
        }

        private static UcmaAdaptorConfiguration CreateValidConfiguration()
        {
            return new UcmaAdaptorConfiguration
            {
                ServerVersion = UcmaServerVersion.SkypeForBusiness2019,
                ServerName = "pool.example.test",
                ServerPort = 5061,
                ListenPort = 6001,
                CertificateThumbprint = "ABCDEF",
                LocalServerHostname = "app.example.test",
                LookupServerAddress = "sip:lookup@example.test",
                ActiveDirectoryServerName = "dc.example.test",
                UseDefaultActiveDirectoryServerPort = true,
                UseDefaultActiveDirectoryNamingContext = true,
                ActiveDirectoryTimeout = TimeSpan.FromSeconds(30),
                ActiveDirectorySearchFilterTemplate = "(&(objectCategory=person)(sAMAccountName={0}))",
                ExchangeWebServicesUrl = "https://mail.example.test/EWS/Exchange.asmx",
                LocalPreferencesRepositoryDirectory = "preferences",
                IdleSessionTimeout = TimeSpan.FromMinutes(30),
                AwaySessionTimeout = TimeSpan.FromMinutes(10),
            };
        }

        [Fact]
        public void ValidConfigurationPasses()
        {
            Assert.Empty(Validate(CreateValidConfiguration(), GeneralConfigurationValidatorTests.CreateValidConfiguration()));
        }

        [Fact]
        public void MissingSettingsAreReported()
        {
            var configuration = CreateValidConfiguration();
            configuration.LookupServerAddress = "";
            configuration.ActiveDirectorySearchFilterTemplate = "";
            configuration.ServerPort = 0;
            configuration.IdleSessionTimeout = TimeSpan.Zero;

            Assert.Equal(
                new[]
                {
                    UcmaValidationErrorCode.ActiveDirectorySearchFilterTemplateNotSpecified,
                    UcmaValidationErrorCode.GroupChatLookupServerAddressNotSpecified,
                    UcmaValidationErrorCode.ServerPortInvalid,
                    UcmaValidationErrorCode.InvalidIdleSessionTimeout,
                },
                Validate(configuration, GeneralConfigurationValidatorTests.CreateValidConfiguration()));
        }

        [Fact]
        public void LookupServerIsNotRequiredWithoutGroupChat()
        {
            var configuration = CreateValidConfiguration();
            configuration.LookupServerAddress = "";
            var generalConfiguration = GeneralConfigurationValidatorTests.CreateValidConfiguration();
            generalConfiguration.AdminConfigurableModalities = AdminConfigurableModalities.InstantMessaging;
            generalConfiguration.OptionalModalities = UserConfigurableModalities.None;

            Assert.Empty(Validate(configuration, generalConfiguration));
        }
    }
}
