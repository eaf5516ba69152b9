/*
 * Turns group alias validation error codes into display text taken from the resources, filling in
 * the formatting step of the generic base formatter for this one code type.
 */
using CaldaVex.Core.Host.Data.Configuration.GroupAliases;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.GroupAliases
{
  /// <summary>
  /// Codes not listed here format to null, and the caller then shows the error's own message.
  /// </summary>
  internal sealed class GroupAliasesErrorCodeFormatter : AbstractValidationErrorCodeFormatter<GroupAliasesValidationErrorCode>
  {
    protected override string Format(GroupAliasesValidationErrorCode validationErrorCode)
    {
      switch (validationErrorCode)
      {
        // A missing and a malformed connection string get separate messages, although the settings
        // page shows both on the same connection string field.
        case GroupAliasesValidationErrorCode.GroupAliasesDatabaseConnectionStringNotSpecified:
          return TextResources.GroupAliasesValidationErrorCodeDatabaseConnectionStringNotSpecified;

        case GroupAliasesValidationErrorCode.GroupAliasesDatabaseConnectionStringInvalid:
          return TextResources.GroupAliasesValidationErrorCodeDatabaseConnectionStringInvalid;
      }

      return null;
    }
  }
}
