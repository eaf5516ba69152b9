using System.Linq;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.General;
using Xunit;

namespace CaldaVex.Core.Tests.HostData
{
    public class GeneralConfigurationValidatorTests
    {
        private static GeneralConfigurationValidator CreateValidator()
        {
            return new GeneralConfigurationValidator(new MobileModuleConfigurationDependencyPolicy(), AdminConfigurableModalities.InstantMessaging | AdminConfigurableModalities.GroupChat);
        }

        internal static GeneralConfiguration CreateValidConfiguration()
        {
            return new GeneralConfiguration
            {
                InfoServicePort = 8000,
                MaximumConcurrentDownloads = 5,
                MaximumConcurrentUploads = 5,
                MaximumUploadFileSizeInKb = 1024,
                AdminConfigurableModalities = AdminConfigurableModalities.InstantMessaging | AdminConfigurableModalities.GroupChat,
                OptionalModalities = UserConfigurableModalities.GroupChat,
                MaximumMessageLength = 1000,
                MaximumStoryLength = 5000,
                LicenseToken = "token",
                LogFileLocation = "logs",
            };
        }

        [Fact]
        public void ValidConfigurationPasses()
        {
            Assert.Empty(CreateValidator().Validate(CreateValidConfiguration()));
        }

        [Fact]
        public void EachBrokenRuleIsReported()
        {
            var configuration = new GeneralConfiguration
            {
                InfoServicePort = 70000,
                MaximumConcurrentDownloads = -1,
                MaximumConcurrentUploads = -1,
                MaximumUploadFileSizeInKb = 0,
                AdminConfigurableModalities = AdminConfigurableModalities.None,
                OptionalModalities = UserConfigurableModalities.InstantMessaging,
                MaximumMessageLength = 0,
                MaximumStoryLength = 0,
                LicenseToken = "",
                LogFileLocation = " ",
            };

            var codes = CreateValidator().Validate(configuration).Select(error => error.ErrorCode).ToArray();

            Assert.Equal(
                new[]
                {
                    GeneralValidationErrorCode.LicenseTokenNotSpecified,
                    GeneralValidationErrorCode.MaximumConcurrentDownloadsLessThanZero,
                    GeneralValidationErrorCode.MaximumConcurrentUploadsLessThanZero,
                    GeneralValidationErrorCode.AtLeastOneModalityMustBeEnabled,
                    GeneralValidationErrorCode.LogFilePathNotSpecified,
                    GeneralValidationErrorCode.InformationServicePortNotValid,
                    GeneralValidationErrorCode.MaximumUploadFileSizeLessThanZero,
                    GeneralValidationErrorCode.MaximumMessageLengthLessThanZero,
                    GeneralValidationErrorCode.MaximumStoryLengthLessThanMaximumMessageLength,
                    GeneralValidationErrorCode.OptionalModalitiesAllowedOnlyWhenBothModalitiesSupported,
                },
                codes);
        }
    }
}
