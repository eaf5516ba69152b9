/*
 * Turns web module validation error codes into display text taken from the application's text
 * resources, for use by the validation framework's base formatter. Format gives ten codes one
 * resource string each. These cover authentication settings, redirect URLs, the base path, the
 * port, the timeouts and the HTTPS certificate. Any other code yields null.
 */
using CaldaVex.Core.Host.Data.Configuration.Web;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.Web
{
    internal sealed class WebModuleErrorCodeFormatter :
        AbstractValidationErrorCodeFormatter<WebModuleValidationErrorCode>
    {
        /// <summary>
        /// Each case returns the resource named after the code with a WebModuleValidationErrorCode
        /// prefix. A new enum value gets text only once both a resource entry and a case here are
        /// added.
        /// </summary>
        protected override string Format(WebModuleValidationErrorCode validationErrorCode)
        {
            switch (validationErrorCode)
            {
                case WebModuleValidationErrorCode.AuthenticationTokenSigningCertificateNotSpecified:
                    return TextResources.WebModuleValidationErrorCodeAuthenticationTokenSigningCertificateNotSpecified;

                case WebModuleValidationErrorCode.EmptyPreAuthenticatedHttpHeaderName:
                    return TextResources.WebModuleValidationErrorCodeEmptyPreAuthenticatedHttpHeaderName;

                case WebModuleValidationErrorCode.HttpsCertificateThumbprintNotSupplied:
                    return TextResources.WebModuleValidationErrorCodeHttpsCertificateThumbprintNotSupplied;

                case WebModuleValidationErrorCode.InvalidAuthenticationFailureRedirectUrl:
                    return TextResources.WebModuleValidationErrorCodeInvalidAuthenticationFailureRedirectUrl;

                case WebModuleValidationErrorCode.InvalidAuthenticationMechanismConfiguration:
                    return TextResources.WebModuleValidationErrorCodeInvalidAuthenticationMechanismConfiguration;

                case WebModuleValidationErrorCode.InvalidBasePath:
                    return TextResources.WebModuleValidationErrorCodeInvalidBasePath;

                case WebModuleValidationErrorCode.InvalidLogOffRedirectUrl:
                    return TextResources.WebModuleValidationErrorCodeInvalidLogOffRedirectUrl;

                case WebModuleValidationErrorCode.InvalidLongPollingTimeout:
                    return TextResources.WebModuleValidationErrorCodeInvalidLongPollingTimeout;

                case WebModuleValidationErrorCode.InvalidWebClientPort:
                    return TextResources.WebModuleValidationErrorCodeInvalidWebClientPort;

                case WebModuleValidationErrorCode.InvalidSessionTimeout:
                    return TextResources.WebModuleValidationErrorCodeInvalidSessionTimeout;

                // Codes not listed above, including any added to the enum later, give null instead
                // of an exception. How null is then handled is left to the base formatter.
                default:
                    return null;
            }
        }
    }
}
