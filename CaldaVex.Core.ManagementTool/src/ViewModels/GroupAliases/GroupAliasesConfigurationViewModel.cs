/*
 * Binds the group aliases page to its configuration, an on/off switch and a database connection
 * string, and exposes the database installation workflow view model it is given. Whether the
 * switch may be used and whether the connection settings are active are not stored. Both are asked
 * of the group aliases policy on each read, using the read-only general configuration and its
 * policies. Both are re-announced when DoHandleConfigurationUpdate runs, and both connection
 * string error codes are mapped to the connection string property.
 */
using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.GroupAliases;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Database;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.GroupAliases
{
  internal sealed class GroupAliasesConfigurationViewModel : AbstractValidatingPageViewModel
  {
    private readonly CloneableGroupAliasesConfiguration configuration;
    private readonly IGroupAliasesConfigurationPolicy groupAliasesConfigurationPolicy;
    /// <summary>
    /// A read-only view of the general configuration; this page never writes it and only passes it
    /// to the policy checks.
    /// </summary>
    private readonly Host.Data.Configuration.General.IReadOnlyGeneralConfiguration generalConfiguration;
    private readonly IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy;
    private readonly Host.Data.Configuration.General.IGeneralConfigurationPolicy generalConfigurationPolicy;

    public GroupAliasesConfigurationViewModel(
      CloneableGroupAliasesConfiguration configuration,
      Host.Data.Configuration.General.IReadOnlyGeneralConfiguration generalConfiguration,
      DatabaseInstallationWorkflowViewModel databaseInstallationWorkflowViewModel,
      IValidationErrorCodeProvider errorCodeProvider,
      IValidationErrorCodeFormatter errorCodeFormatter,
      IConfigurationValidationManager configurationValidationManager,
      IConfigurationUpdateNotifier configurationUpdateNotifier,
      IGroupAliasesConfigurationPolicy groupAliasesConfigurationPolicy,
      Host.Data.Configuration.General.IGeneralConfigurationPolicy generalConfigurationPolicy,
      IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
      : base(
        TextResources.GroupAliasesFeatureConfigurationTitle,
        TextResources.GroupAliasesFeatureConfigurationDescription,
        errorCodeFormatter,
        errorCodeProvider,
        configurationValidationManager,
        configurationUpdateNotifier)
    {
      AssertionHelper.NotNull(configuration, nameof(configuration));
      AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));
      AssertionHelper.NotNull(databaseInstallationWorkflowViewModel, nameof(databaseInstallationWorkflowViewModel));
      AssertionHelper.NotNull(errorCodeProvider, nameof(errorCodeProvider));
      AssertionHelper.NotNull(errorCodeFormatter, nameof(errorCodeFormatter));
      AssertionHelper.NotNull(configurationValidationManager, nameof(configurationValidationManager));
      AssertionHelper.NotNull(configurationUpdateNotifier, nameof(configurationUpdateNotifier));
      AssertionHelper.NotNull(groupAliasesConfigurationPolicy, nameof(groupAliasesConfigurationPolicy));
      AssertionHelper.NotNull(generalConfigurationPolicy, nameof(generalConfigurationPolicy));
      AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));

      this.configuration = configuration;
      this.groupAliasesConfigurationPolicy = groupAliasesConfigurationPolicy;
      // Only stored and exposed through the property; nothing else in this class uses the workflow
      // view model.
      DatabaseInstallationWorkflowViewModel = databaseInstallationWorkflowViewModel;
      this.generalConfiguration = generalConfiguration;
      this.generalConfigurationPolicy = generalConfigurationPolicy;
      this.moduleConfigurationDependencyPolicy = moduleConfigurationDependencyPolicy;

      AddPropertyToErrorMappings();
    }

    public bool IsGroupAliasesEnabled
    {
      get => configuration.AreGroupAliasesEnabled;
      set
      {
        // Unchanged values return early, so no configuration change is reported.
        if (configuration.AreGroupAliasesEnabled == value)
        {
          return;
        }

        configuration.AreGroupAliasesEnabled = value;
        NotifyConfigurationChanged(nameof(IsGroupAliasesEnabled));
      }
    }

    /// <summary>
    /// Availability is decided from the general configuration and the two policies alone, without
    /// this page's own configuration.
    /// </summary>
    public bool IsGroupAliasesEnabledFieldEnabled => groupAliasesConfigurationPolicy.IsGroupAliasesAvailable(
      generalConfiguration,
      generalConfigurationPolicy,
      moduleConfigurationDependencyPolicy);

    /// <summary>
    /// Unlike the field above, this check also passes this page's configuration to the policy.
    /// </summary>
    public bool IsGroupAliasesConnectionConfigurationEnabled => groupAliasesConfigurationPolicy.IsGroupAliasesEffectivelyEnabled(
      configuration,
      generalConfiguration,
      generalConfigurationPolicy,
      moduleConfigurationDependencyPolicy);

    public string GroupAliasesConnectionString
    {
      get => configuration.DatabaseConnectionString;
      set
      {
        // Writes are dropped while the stored switch is off. The check reads
        // IsGroupAliasesEnabled, not the policy-based
        // IsGroupAliasesConnectionConfigurationEnabled, and raises no notice, so a dropped value
        // leaves the configuration as it was.
        if (!IsGroupAliasesEnabled)
        {
          return;
        }

        // Ordinal comparison: a change of case alone counts as a new connection string.
        if (string.Equals(configuration.DatabaseConnectionString, value, StringComparison.Ordinal))
        {
          return;
        }

        configuration.DatabaseConnectionString = value;
        NotifyConfigurationChanged(nameof(GroupAliasesConnectionString));
      }
    }

    /// <summary>
    /// Gets the ViewModel for the database installation workflow.
    /// </summary>
    public DatabaseInstallationWorkflowViewModel DatabaseInstallationWorkflowViewModel { get; }

    protected override void DoHandleConfigurationUpdate()
    {
      // Neither computed flag has a setter that could announce it, so both are raised here
      // whenever the configuration is updated.
      RaisePropertyChanged(nameof(IsGroupAliasesEnabledFieldEnabled));
      RaisePropertyChanged(nameof(IsGroupAliasesConnectionConfigurationEnabled));
    }

    private void AddPropertyToErrorMappings()
    {
      // The missing and the invalid connection string codes point at the same property, so either
      // one marks that field.
      AddErrorMapping(GroupAliasesValidationErrorCode.GroupAliasesDatabaseConnectionStringNotSpecified, nameof(GroupAliasesConnectionString));
      AddErrorMapping(GroupAliasesValidationErrorCode.GroupAliasesDatabaseConnectionStringInvalid, nameof(GroupAliasesConnectionString));
    }
  }
}
