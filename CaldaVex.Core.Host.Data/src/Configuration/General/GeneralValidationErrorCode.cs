/*
 * Lists every error the general configuration validator can report. These cover a missing token or
 * log path, an invalid port, and negative limits. They also cover story-versus-message length and
 * rules that tie modalities to InstantMessaging.
 */
namespace CaldaVex.Core.Host.Data.Configuration.General
{
	public enum GeneralValidationErrorCode
	{
		LicenseTokenNotSpecified,
		MaximumConcurrentUploadsLessThanZero,
		MaximumConcurrentDownloadsLessThanZero,
		AtLeastOneModalityMustBeEnabled,
		LogFilePathNotSpecified,
		InformationServicePortNotValid,
		MaximumUploadFileSizeLessThanZero,
		MaximumMessageLengthLessThanZero,
		MaximumStoryLengthLessThanMaximumMessageLength,
		OptionalModalitiesAllowedOnlyWhenBothModalitiesSupported,
		InstantMessagingMustBeEnabledWhenAudioIsEnabled,
		InstantMessagingMustBeEnabledToEnableSettingUserPhoto,
		InstantMessagingMustBeEnabledWhenPrivateFileTransferIsEnabled,
	}
}
