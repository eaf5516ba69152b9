/*
 * Turns an add-in validation error code into its message text from the application's text
 * resources, covering the two rewrite-rule failures: an invalid regular expression or an invalid
 * URL template.
 */
using CaldaVex.Core.Host.Data.Configuration.AddIns;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.General
{
    /// <summary>
    /// Represents the validation error code formatter for the <see cref="AddInsValidationErrorCode"/> error code.
    /// </summary>
    internal sealed class AddInsErrorCodeFormatter : AbstractValidationErrorCodeFormatter<AddInsValidationErrorCode>
    {
        protected override string Format(AddInsValidationErrorCode validationErrorCode)
        {
            switch (validationErrorCode)
            {
                case AddInsValidationErrorCode.RewriteRuleRegularExpressionNotValid:
                    return TextResources.AddInsValidationErrorCodeRewriteRuleRegularExpressionNotValid;
                case AddInsValidationErrorCode.RewriteRuleTemplateNotValid:
                    return TextResources.AddInsValidationErrorCodeRewriteRuleTemplateNotValid;
                // Any other code yields null instead of throwing, so a newly added error code
                // shows no message here until a case is written for it.
                default:
                    return null;
            }
        }
    }
}
