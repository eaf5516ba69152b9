/*
 * Turns general configuration validation codes into display text: one switch picks the resource
 * string for each known code, as the typed override of the generic formatter base.
 */
using CaldaVex.Core.Host.Data.Configuration.General;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.General
{
    /// <summary>
    /// Represents the validation error code formatter for the <see cref="GeneralValidationErrorCode"/> error code.
    /// </summary>
    internal sealed class GeneralErrorCodeFormatter : 
        AbstractValidationErrorCodeFormatter<GeneralValidationErrorCode>
    {
        /// <summary>
        /// The result is a resource text, so it follows the current resource culture; the code
        /// itself is never part of the returned string.
        /// </summary>
        protected override string Format(GeneralValidationErrorCode validationErrorCode)
        {
            // Each case returns at once, so case order does not matter and no code can fall
            // through to another message.
            switch (validationErrorCode)
            {
                // Each validation code is translated to the resource text shown next to the field.
                case GeneralValidationErrorCode.LicenseTokenNotSpecified:
                    return TextResources.GeneralConfigurationValidationErrorCodeLicenseTokenNotSpecified;
                case GeneralValidationErrorCode.AtLeastOneModalityMustBeEnabled:
                    // This code concerns the modality settings as a group rather than one field,
                    // so its text names the rule instead of a single value.
                    return TextResources.GeneralValidationErrorCodeAtLeastOneModalityMustBeEnabled;
                case GeneralValidationErrorCode.MaximumConcurrentUploadsLessThanZero:
                    return TextResources.GeneralValidationErrorCodeMaximumConcurrentUploadsLessThanZero;
                case GeneralValidationErrorCode.MaximumConcurrentDownloadsLessThanZero:
                    return TextResources.GeneralValidationErrorCodeMaximumConcurrentDownloadsLessThanZero;
                case GeneralValidationErrorCode.LogFilePathNotSpecified:
                    return TextResources.GeneralValidationErrorCodeLogFilePathNotSpecified;
                // The RCS port code is shown with the information service port text.
                case GeneralValidationErrorCode.InformationServicePortNotValid:
                    return TextResources.GeneralValidationErrorCodeInformationServicePortNotValid;
                case GeneralValidationErrorCode.MaximumUploadFileSizeLessThanZero:
                    return TextResources.GeneralValidationErrorCodeMaximumUploadFileSizeLessThanZero;
                case GeneralValidationErrorCode.MaximumMessageLengthLessThanZero:
                    return TextResources.GeneralValidationErrorCodeMaximumMessageLengthLessThanZero;
                // This is a cross-field rule: the text speaks of the story length only in relation
                // to the maximum message length.
                case GeneralValidationErrorCode.MaximumStoryLengthLessThanMaximumMessageLength:
                    return TextResources.GeneralValidationErrorCodeMaximumStoryLengthLessThanMaximumMessageLength;
                // This message and the next describe dependencies between features: instant
                // messaging is a precondition for audio and for private file transfer.
                case GeneralValidationErrorCode.InstantMessagingMustBeEnabledWhenAudioIsEnabled:
                    return TextResources.GeneralValidationErrorCodeInstantMessagingMustBeEnabledWhenAudioIsEnabled;
                case GeneralValidationErrorCode.InstantMessagingMustBeEnabledWhenPrivateFileTransferIsEnabled:
                    return TextResources.GeneralValidationErrorCodeInstantMessagingMustBeEnabledWhenPrivateFileTransferIsEnabled;
                // Unlisted codes yield null, meaning this formatter gives no message for them.
                default:
                    // A code added to the enumeration without a case here also lands in this
                    // branch.
                    return null;
            }
        }
    }
}
