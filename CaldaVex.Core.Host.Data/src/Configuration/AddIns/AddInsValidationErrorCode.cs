/*
 * Lists the validation error codes for add-in rewrite rules.
 */
namespace CaldaVex.Core.Host.Data.Configuration.AddIns
{
	public enum AddInsValidationErrorCode
	{
		RewriteRuleRegularExpressionNotValid,
		RewriteRuleTemplateNotValid,
	}
}
