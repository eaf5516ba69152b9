/*
 * Turns each UcmaValidationErrorCode value into its localized message text for the management
 * tool. The class plugs into AbstractValidationErrorCodeFormatter by overriding its protected
 * Format hook. That single method does all the work, using a switch from enum member to a
 * TextResources string. No state is kept, so the result depends only on the code passed in, and
 * codes without a case produce null rather than text.
 */
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.Ucma
{
    /// <summary>
    /// Sealed and internal, with the Format override as its only behaviour; the generic argument
    /// fixes UcmaValidationErrorCode as the enum this formatter serves.
    /// </summary>
    internal sealed class UcmaValidationErrorCodeFormatter : AbstractValidationErrorCodeFormatter<UcmaValidationErrorCode>
    {
        /// <summary>
        /// Maps one validation code to a display string. Each case is a direct read of a
        /// TextResources property, so the wording and language come from the resource file, not
        /// from this code, and the method returns null for any value with no case.
        /// </summary>
        protected override string Format(UcmaValidationErrorCode validationErrorCode)
        {
            // Resource names do not always repeat the enum member name, so when tracing a message,
            // go by the case label rather than searching for the member name. For example,
            // ActiveDirectoryServerPortInvalid reads
            // UcmaValidationErrorCodeActiveDirectoryServerPortInvalid, but
            // GroupChatLookupServerAddressNotSpecified reads a property spelled LookUp.
            switch (validationErrorCode)
            {
                case UcmaValidationErrorCode.AutoProvisioningNotSupported:
                    return TextResources.UcmaValidationErrorCodeAutoProvisioningNotSupported;
                case UcmaValidationErrorCode.AutoprovisionApplicationIdNotSupplied:
                    return TextResources.UcmaValidationErrorCodeAutoprovisionApplicationIdNotSupplied;
                case UcmaValidationErrorCode.GroupChatLookupServerAddressNotSpecified:
                    return TextResources.UcmaValidationErrorCodeGroupChatLookUpServerAddressNotSpecified;
                case UcmaValidationErrorCode.GroupChatPoolAddressNotValidSipUri:
                    return TextResources.UcmaValidationErrorCodeGroupChatPoolAddressNotValidSipUri;
                case UcmaValidationErrorCode.ActiveDirectoryRestrictedMembershipGroupIsNotSpecified:
                    return TextResources.UcmaValidationErrorCodeActiveDirectoryRestrictedMembershipGroupIsNotSpecified;
                case UcmaValidationErrorCode.ActiveDirectoryForestNameNotSpecified:
                    return TextResources.UcmaValidationErrorCodeActiveDirectoryForestNameNotSpecified;
                case UcmaValidationErrorCode.ActiveDirectoryServerNameNotSpecified:
                    return TextResources.UcmaValidationErrorCodeActiveDirectoryServerNameNotSpecified;
                case UcmaValidationErrorCode.ActiveDirectoryServerPortInvalid:
                    return TextResources.UcmaValidationErrorCodeActiveDirectoryServerPortInvalid;
                case UcmaValidationErrorCode.ActiveDirectoryTimeoutInvalid:
                    return TextResources.UcmaValidationErrorCodeActiveDirectoryTimeoutInvalid;
                case UcmaValidationErrorCode.ActiveDirectoryNamingContextNotSpecified:
                    return TextResources.UcmaValidationErrorCodeActiveDirectoryNamingContextNotSpecified;
                case UcmaValidationErrorCode.ActiveDirectorySearchFilterTemplateNotSpecified:
                    return TextResources.UcmaValidationErrorCodeActiveDirectorySearchFilterTemplateNotSpecified;
                case UcmaValidationErrorCode.ActiveDirectorySearchFilterTemplateInvalid:
                    return TextResources.UcmaValidationErrorCodeActiveDirectorySearchFilterTemplateInvalid;
                case UcmaValidationErrorCode.DebugModeEnabled:
                    return TextResources.UcmaValidationErrorCodeDebugModeEnabled;
                case UcmaValidationErrorCode.ListenPortInvalid:
                    return TextResources.UcmaValidationErrorCodeListenPortInvalid;
                case UcmaValidationErrorCode.LocalServerHostnameNotSupplied:
                    return TextResources.UcmaValidationErrorCodeLocalServerHostnameNotSupplied;
                case UcmaValidationErrorCode.LocalPreferencesRepositoryPathNotSupplied:
                    return TextResources.UcmaValidationErrorCodeLocalPreferencesRepositoryPathNotSupplied;
                case UcmaValidationErrorCode.PlatformCertificateNotSupplied:
                    return TextResources.UcmaValidationErrorCodePlatformCertificateNotSupplied;
                case UcmaValidationErrorCode.ServerNameNotSupplied:
                    return TextResources.UcmaValidationErrorCodeServerNameNotSupplied;
                case UcmaValidationErrorCode.ServerPortInvalid:
                    return TextResources.UcmaValidationErrorCodeServerPortInvalid;
                // CustomPreferencesDirectoryInvalid reads the resource whose name says Repository
                // rather than Directory, so renaming either side means updating this pairing by
                // hand.
                case UcmaValidationErrorCode.CustomPreferencesDirectoryInvalid:
                    return TextResources.UcmaValidationErrorCodeCustomPreferencesRepositoryInvalid;
                case UcmaValidationErrorCode.ExchangeAutodiscoverUrlInvalid:
                    return TextResources.UcmaValidationErrorCodeExchangeAutodiscoverUrlInvalid;
                case UcmaValidationErrorCode.ExchangeAutodiscoverUrlNotSupplied:
                    return TextResources.UcmaValidationErrorCodeExchangeAutodiscoverUrlNotSupplied;
                // ExchangeAutodiscoverUrlsNotSupplied, in the plural, is a separate code from the
                // singular one above and reads its own resource property.
                case UcmaValidationErrorCode.ExchangeAutodiscoverUrlsNotSupplied:
                    return TextResources.UcmaValidationErrorCodeExchangeAutodiscoverUrlsNotSupplied;
                case UcmaValidationErrorCode.ExchangeWebServicesUrlInvalid:
                    return TextResources.UcmaValidationErrorCodeExchangeWebServicesUrlInvalid;
                case UcmaValidationErrorCode.ExchangeWebServicesUrlNotSupplied:
                    return TextResources.UcmaValidationErrorCodeExchangeWebServicesUrlNotSupplied;
                case UcmaValidationErrorCode.PrivateFileTransfersRequiresCompatibleUcmaServerVersion:
                    return TextResources.UcmaValidationErrorCodePrivateFileTransfersRequiresCompatibleUcmaServerVersion;
                case UcmaValidationErrorCode.AudioModalityRequiresCompatibleUcmaServerVersion:
                    return TextResources.UcmaValidationErrorCodeAudioModalityRequiresCompatibleUcmaServerVersion;
                // The enum member says Directory while the resource property says Cache, another
                // pairing that a rename on either side must keep in step.
                case UcmaValidationErrorCode.PrivateFileTransferCacheDirectoryInvalid:
                    return TextResources.UcmaValidationErrorCodePrivateFileTransfersCacheInvalid;
                case UcmaValidationErrorCode.InvalidIdleSessionTimeout:
                    return TextResources.UcmaValidationErrorCodeInvalidIdleSessionTimeout;
                case UcmaValidationErrorCode.InvalidAwaySessionTimeout:
                    return TextResources.UcmaValidationErrorCodeInvalidAwaySessionTimeout;
                case UcmaValidationErrorCode.GroupChatPoolAddressesNotSpecified:
                    return TextResources.UcmaValidationErrorCodeGroupChatPoolAddressesNotSpecified;
                case UcmaValidationErrorCode.GroupChatLookUpServerAddressNotValidSipUri:
                    return TextResources.UcmaValidationErrorCodeGroupChatPoolAddressNotValidSipUri;
                // Reached by any UcmaValidationErrorCode value without a case above, including
                // members added to the enum later. Each new member therefore needs both a case
                // here and a TextResources entry, or it will format as null.
                default:
                    return null;
            }
        }
    }
}
