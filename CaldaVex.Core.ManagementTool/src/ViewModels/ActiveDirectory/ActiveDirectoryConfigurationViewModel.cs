using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using CaldaVex.Core.ManagementTool.Infrastructure;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.ActiveDirectory
{
    /// <summary>
    /// View model for the Active Directory configuration page.
    /// </summary>
    internal sealed class ActiveDirectoryConfigurationViewModel : AbstractValidatingPageViewModel
    {
        /// <summary>
        /// The default search filter template when no specific override is configured.
        /// </summary>
        private const string DefaultSearchFilterTemplate = "(|(&(objectCategory=person)(msRTCSIP-OriginatorSID={0}))(&(objectCategory=person)(objectSid={0}))(&(objectCategory=person)(msRTCSIP-PrimaryUserAddress={0})))";

        /// <summary>
        /// The UCMA adaptor configuration model to provide configuration bindings for.
        /// </summary>
        private readonly UcmaAdaptorConfiguration ucmaAdaptorConfiguration;

        /// <summary>
        /// The Active Directory manager.
        /// </summary>
        private readonly IActiveDirectoryManager activeDirectoryManager;

        /// <summary>
        /// The message display service.
        /// </summary>
        private readonly IMessageDisplayService messageDisplayService;

        /// <summary>
        /// The scheduler service.
        /// </summary>
        private readonly ISchedulerService schedulerService;

        /// <summary>
        /// The group search manager.
        /// </summary>
        private readonly IActiveDirectoryGroupSearchManager activeDirectoryGroupSearchManager;

        /// <summary>
        /// The configuration policy for specific modules.
        /// </summary>
        private readonly IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy;

        /// <summary>
        /// The UCMA configuration policy.
        /// </summary>
        private readonly IUcmaConfigurationPolicy ucmaConfigurationPolicy;

        /// <summary>
        /// The auto-complete box search term utilities.
        /// </summary>
        private readonly IGroupsAutoCompleteBoxSearchTermUtilities groupsAutoCompleteBoxSearchTermUtilities;

        /// <summary>
        /// The registry for view model objects representing collections that are bound to controls.
        /// </summary>
        /// <remarks>
        /// This is the synchronization root for access to the registered collections.
        /// </remarks>
        private readonly CollectionBindingLockObjectRegistry<string> collectionBindingLockObjectRegistry;

        /// <summary>
        /// The source for the cancellation token used when searching for groups.
        /// </summary>
        private CancellationTokenSource groupSearchCancellationTokenSource;

        /// <summary>
        /// Indicates whether the group search manager needs to be updated.
        /// </summary>
        private bool groupSearchManagerNeedsUpdating;

        /// <summary>
        /// The search term used to populate the current group auto-complete results.
        /// </summary>
        private string searchTermUsedToPopulateCurrentGroupsAutoCompleteResults;

        /// <summary>
        /// Initializes an instance of the <see cref="ActiveDirectoryConfigurationViewModel"/> type.
        /// </summary>
        /// <param name="ucmaAdaptorConfiguration">
        /// The UCMA adaptor configuration model to provide configuration bindings for.
        /// </param>
        /// <param name="activeDirectoryManager">
        /// The Active Directory manager.
        /// </param>
        /// <param name="messageDisplayService">
        /// The message display service.
        /// </param>
        /// <param name="schedulerService">
        /// The scheduler service.
        /// </param>
        /// <param name="activeDirectoryGroupSearchManager">
        /// The group search manager.
        /// </param>
        /// <param name="configurationValidationManager">
        /// The validation manager.
        /// </param>
        /// <param name="configurationUpdateNotifier">
        /// The configuration update notifier.
        /// </param>
        /// <param name="moduleConfigurationDependencyPolicy">
        /// The configuration policy for specific modules.
        /// </param>
        /// <param name="ucmaConfigurationPolicy">
        /// The UCMA configuration policy.
        /// </param>
        /// <param name="groupsAutoCompleteBoxSearchTermUtilities">
        /// The auto-complete box search term utilities.
        /// </param>
        /// <param name="errorCodeProvider">
        /// The validation error code provider.
        /// </param>
        /// <param name="errorCodeFormatter">
        /// The validation error code formatter.
        /// </param>
        public ActiveDirectoryConfigurationViewModel(UcmaAdaptorConfiguration ucmaAdaptorConfiguration, IActiveDirectoryManager activeDirectoryManager, IMessageDisplayService messageDisplayService, ISchedulerService schedulerService, IActiveDirectoryGroupSearchManager activeDirectoryGroupSearchManager, IConfigurationValidationManager configurationValidationManager, IConfigurationUpdateNotifier configurationUpdateNotifier, IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IUcmaConfigurationPolicy ucmaConfigurationPolicy, IGroupsAutoCompleteBoxSearchTermUtilities groupsAutoCompleteBoxSearchTermUtilities, IValidationErrorCodeProvider errorCodeProvider, IValidationErrorCodeFormatter errorCodeFormatter)
            : base(TextResources.ActiveDirectoryConfigurationTitle, TextResources.ActiveDirectoryConfigurationDescription, errorCodeFormatter, errorCodeProvider, configurationValidationManager, configurationUpdateNotifier)
        {
            AssertionHelper.NotNull(ucmaAdaptorConfiguration, "ucmaAdaptorConfiguration");

            AssertionHelper.NotNull(activeDirectoryManager, "activeDirectoryManager");
            AssertionHelper.NotNull(messageDisplayService, "messageDisplayService");
            AssertionHelper.NotNull(schedulerService, "schedulerService");
            AssertionHelper.NotNull(activeDirectoryGroupSearchManager, "activeDirectoryGroupSearchManager");
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
            AssertionHelper.NotNull(ucmaConfigurationPolicy, "ucmaConfigurationPolicy");
            AssertionHelper.NotNull(groupsAutoCompleteBoxSearchTermUtilities, "groupsAutoCompleteBoxSearchTermUtilities");

            this.ucmaAdaptorConfiguration = ucmaAdaptorConfiguration;
            this.messageDisplayService = messageDisplayService;
            this.activeDirectoryManager = activeDirectoryManager;
            this.schedulerService = schedulerService;
            this.activeDirectoryGroupSearchManager = activeDirectoryGroupSearchManager;
            this.moduleConfigurationDependencyPolicy = moduleConfigurationDependencyPolicy;
            this.ucmaConfigurationPolicy = ucmaConfigurationPolicy;
            this.groupsAutoCompleteBoxSearchTermUtilities = groupsAutoCompleteBoxSearchTermUtilities;

            this.collectionBindingLockObjectRegistry = new CollectionBindingLockObjectRegistry<string>();

            // Register the list of forests for synchronization and add the current setting if required.
            ActiveDirectoryForests = new ObservableCollection<string>();
            this.collectionBindingLockObjectRegistry.RegisterCollection(ActiveDirectoryForests);
            // The stored forest is added to the list before discovery runs, so the current setting
            // can be shown and selected even if discovery fails or does not return it.
            var currentForest = SelectedActiveDirectoryForest;
            lock (this.collectionBindingLockObjectRegistry.GetLockObject(ActiveDirectoryForests))
            {
                // Empty values and duplicates are skipped. This check is ordinal and
                // case-sensitive, unlike the discovery merge, which ignores case.
                if (!String.IsNullOrEmpty(currentForest) && !ActiveDirectoryForests.Contains(currentForest))
                {
                    ActiveDirectoryForests.Add(currentForest);
                }
            }

            // Register the list of domains for synchronization and add the current setting if required.
            ActiveDirectoryDomains = new ObservableCollection<string>();
            this.collectionBindingLockObjectRegistry.RegisterCollection(ActiveDirectoryDomains);
            // The stored default domain is added to the list for the same reason as the forest: it
            // stays selectable whatever discovery returns.
            var currentDomain = SelectedActiveDirectoryDefaultDomain;
            lock (this.collectionBindingLockObjectRegistry.GetLockObject(ActiveDirectoryDomains))
            {
                if (!String.IsNullOrEmpty(currentDomain) && !ActiveDirectoryDomains.Contains(currentDomain))
                {
                    ActiveDirectoryDomains.Add(currentDomain);
                }
            }

            ResetActiveDirectorySearchFilterCommand = new ViewModelRelayCommand(ResetActiveDirectorySearchFilterTemplate);

            // Setup auto-complete result collections and permit changes to them from threads other than the main one
            RestrictedGroupAutoCompleteResults = new ObservableCollection<string>();
            // The collection is registered so that code running on other threads can change it
            // under the registry's lock object.
            this.collectionBindingLockObjectRegistry.RegisterCollection(RestrictedGroupAutoCompleteResults);

            // This starts as true so the first group search always pushes the current
            // configuration to the search manager.
            this.groupSearchManagerNeedsUpdating = true;

            AddPropertyToErrorMappings();
        }

        /// <summary>
        /// Gets the group filter.
        /// </summary>
        /// <value>
        /// The group filter.
        /// </value>
        public static AutoCompleteFilterPredicate<string> GroupFilter
        {
            // The filter accepts every item. The auto-complete box shows the results exactly as
            // the directory search returned them, without filtering them again on the client side.
            get { return (search, item) => true; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use Active Directory forest autodiscovery.
        /// </summary>
        /// <value>
        /// A value indicating whether to use Active Directory forest autodiscovery.
        /// </value>
        public bool IsActiveDirectoryAutoDiscoveryEnabled
        {
            get { return this.ucmaAdaptorConfiguration.IsActiveDirectoryAutodiscoveryEnabled; }
            set
            {
                if (this.ucmaAdaptorConfiguration.IsActiveDirectoryAutodiscoveryEnabled == value)
                {
                    return;
                }

                this.ucmaAdaptorConfiguration.IsActiveDirectoryAutodiscoveryEnabled = value;

                this.groupSearchManagerNeedsUpdating = true;

                this.NotifyConfigurationChanged("IsActiveDirectoryAutoDiscoveryEnabled");
            }
        }

        /// <summary>
        /// Gets the active directory forests.
        /// </summary>
        /// <value>
        /// The active directory forests.
        /// </value>
        public ObservableCollection<string> ActiveDirectoryForests { get; }

        /// <summary>
        /// Gets a value indicating whether the active directory forests field should be enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether the active directory forests field should be enabled.
        /// </value>
        public bool IsActiveDirectoryForestsFieldEnabled
        {
            get { return this.ucmaConfigurationPolicy.IsActiveDirectoryForestRequired(this.ucmaAdaptorConfiguration); }
        }

        /// <summary>
        /// Sets the active directory forest.
        /// </summary>
        /// <value>
        /// The active directory forest.
        /// </value>
        public string NewActiveDirectoryForest
        {
            set
            {
                lock (this.collectionBindingLockObjectRegistry.GetLockObject(ActiveDirectoryForests))
                {
                    // Empty values are ignored. A value already in the list is not selected by
                    // this setter either, because the return also skips the selection below.
                    if (String.IsNullOrEmpty(value) || ActiveDirectoryForests.Contains(value))
                    {
                        return;
                    }

                    this.ActiveDirectoryForests.Add(value);
                }

                // Selection happens outside the lock, because the setter raises
                // configuration-change notifications.
                this.SelectedActiveDirectoryForest = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected active directory forest.
        /// </summary>
        /// <value>
        /// The selected active directory forest.
        /// </value>
        public string SelectedActiveDirectoryForest
        {
            get { return this.ucmaAdaptorConfiguration.ActiveDirectoryForestName; }
            set
            {
                if (String.Equals(this.ucmaAdaptorConfiguration.ActiveDirectoryForestName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.ucmaAdaptorConfiguration.ActiveDirectoryForestName = value;

                this.groupSearchManagerNeedsUpdating = true;

                this.NotifyConfigurationChanged("SelectedActiveDirectoryForest");
            }
        }

        /// <summary>
        /// Sets the active directory default domain.
        /// </summary>
        /// <value>
        /// The active directory default domain.
        /// </value>
        public string NewActiveDirectoryDefaultDomain
        {
            set
            {
                lock (this.collectionBindingLockObjectRegistry.GetLockObject(ActiveDirectoryDomains))
                {
                    if (String.IsNullOrEmpty(value) || ActiveDirectoryDomains.Contains(value))
                    {
                        return;
                    }

                    this.ActiveDirectoryDomains.Add(value);
                }

                this.SelectedActiveDirectoryDefaultDomain = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected active directory default domain.
        /// </summary>
        /// <value>
        /// The selected active directory default domain.
        /// </value>
        public string SelectedActiveDirectoryDefaultDomain
        {
            get { return this.ucmaAdaptorConfiguration.ActiveDirectoryDefaultDomain; }
            set
            {
                if (String.Equals(this.ucmaAdaptorConfiguration.ActiveDirectoryDefaultDomain, value, StringComparison.Ordinal))
                {
                    return;
                }

                // The default domain does not mark the group search manager as out of sync, unlike
                // the forest, server, port, naming context and filter setters.
                this.ucmaAdaptorConfiguration.ActiveDirectoryDefaultDomain = value;

                this.NotifyConfigurationChanged("SelectedActiveDirectoryDefaultDomain");
            }
        }

        /// <summary>
        /// Gets or sets the name of the active directory server.
        /// </summary>
        /// <value>
        /// The name of the active directory server.
        /// </value>
        public string ActiveDirectoryServerName
        {
            get
            {
                return this.ucmaAdaptorConfiguration.ActiveDirectoryServerName;
            }

            set
            {
                if (String.Equals(this.ucmaAdaptorConfiguration.ActiveDirectoryServerName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.ucmaAdaptorConfiguration.ActiveDirectoryServerName = value;

                this.groupSearchManagerNeedsUpdating = true;

                this.NotifyConfigurationChanged("ActiveDirectoryServerName");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the active directory server name field should be enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether the active directory server name field should be enabled.
        /// </value>
        public bool IsActiveDirectoryServerNameFieldEnabled
        {
            get { return this.ucmaConfigurationPolicy.IsActiveDirectoryServerNameRequired(this.ucmaAdaptorConfiguration); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use default active directory port.
        /// </summary>
        /// <value>
        /// A value indicating whether to use default active directory port.
        /// </value>
        public bool UseDefaultActiveDirectoryPort
        {
            get
            {
                return this.ucmaAdaptorConfiguration.UseDefaultActiveDirectoryServerPort;
            }

            set
            {
                if (this.ucmaAdaptorConfiguration.UseDefaultActiveDirectoryServerPort == value)
                {
                    return;
                }

                this.ucmaAdaptorConfiguration.UseDefaultActiveDirectoryServerPort = value;

                this.groupSearchManagerNeedsUpdating = true;

                this.NotifyConfigurationChanged("UseDefaultActiveDirectoryPort");

                // Turning the default on also sets the port to 3268. Turning it off leaves the
                // current port as it is.
                if (value)
                {
                    // This goes through the property setter, so the flag and the change
                    // notification are raised for the port as well.
                    this.ActiveDirectoryServerPort = 3268;
                }
            }
        }

        /// <summary>
        /// Gets or sets the active directory server port.
        /// </summary>
        /// <value>
        /// The active directory server port.
        /// </value>
        public int ActiveDirectoryServerPort
        {
            get { return this.ucmaAdaptorConfiguration.ActiveDirectoryServerPort; }
            set
            {
                if (this.ucmaAdaptorConfiguration.ActiveDirectoryServerPort == value)
                {
                    return;
                }

                this.ucmaAdaptorConfiguration.ActiveDirectoryServerPort = value;

                this.groupSearchManagerNeedsUpdating = true;

                this.NotifyConfigurationChanged("ActiveDirectoryServerPort");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the active directory server port field should be enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether the active directory server port field should be enabled.
        /// </value>
        public bool IsActiveDirectoryServerPortFieldEnabled
        {
            get { return this.ucmaConfigurationPolicy.IsActiveDirectoryServerPortRequired(this.ucmaAdaptorConfiguration); }
        }

        /// <summary>
        /// Gets or sets the active directory timeout.
        /// </summary>
        /// <value>
        /// The active directory timeout.
        /// </value>
        public int ActiveDirectoryTimeout
        {
            // The getter truncates to whole seconds, while the setter stores exact seconds. For
            // example, a stored 30.7 s reads as 30.
            get { return (int)this.ucmaAdaptorConfiguration.ActiveDirectoryTimeout.TotalSeconds; }
            set
            {
                // The value is compared as a TimeSpan, so setting the same number of seconds again
                // does not raise a change.
                var timeout = TimeSpan.FromSeconds(value);
                if (this.ucmaAdaptorConfiguration.ActiveDirectoryTimeout == timeout)
                {
                    return;
                }

                this.ucmaAdaptorConfiguration.ActiveDirectoryTimeout = timeout;

                this.NotifyConfigurationChanged("ActiveDirectoryTimeout");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use default active directory naming context.
        /// </summary>
        /// <value>
        /// A value indicating whether to use default active directory naming context.
        /// </value>
        public bool UseDefaultActiveDirectoryNamingContext
        {
            get
            {
                return this.ucmaAdaptorConfiguration.UseDefaultActiveDirectoryNamingContext;
            }

            set
            {
                if (this.ucmaAdaptorConfiguration.UseDefaultActiveDirectoryNamingContext == value)
                {
                    return;
                }

                this.ucmaAdaptorConfiguration.UseDefaultActiveDirectoryNamingContext = value;

                this.groupSearchManagerNeedsUpdating = true;

                this.NotifyConfigurationChanged("UseDefaultActiveDirectoryNamingContext");
            }
        }

        /// <summary>
        /// Gets or sets the active directory naming context.
        /// </summary>
        /// <value>
        /// The active directory naming context.
        /// </value>
        public string ActiveDirectoryNamingContext
        {
            get
            {
                return this.ucmaAdaptorConfiguration.ActiveDirectoryNamingContext;
            }

            set
            {
                if (String.Equals(this.ucmaAdaptorConfiguration.ActiveDirectoryNamingContext, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.ucmaAdaptorConfiguration.ActiveDirectoryNamingContext = value;

                this.groupSearchManagerNeedsUpdating = true;

                this.NotifyConfigurationChanged("ActiveDirectoryNamingContext");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the active directory naming context field should be enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether the active directory naming context field should be enabled.
        /// </value>
        public bool IsActiveDirectoryNamingContextFieldEnabled
        {
            get { return this.ucmaConfigurationPolicy.IsActiveDirectoryNamingContextRequired(this.ucmaAdaptorConfiguration); }
        }

        /// <summary>
        /// Gets or sets the active directory search filter template.
        /// </summary>
        /// <value>
        /// The active directory search filter template.
        /// </value>
        public string ActiveDirectorySearchFilterTemplate
        {
            get
            {
                return this.ucmaAdaptorConfiguration.ActiveDirectorySearchFilterTemplate;
            }

            set
            {
                if (String.Equals(this.ucmaAdaptorConfiguration.ActiveDirectorySearchFilterTemplate, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.ucmaAdaptorConfiguration.ActiveDirectorySearchFilterTemplate = value;

                this.groupSearchManagerNeedsUpdating = true;

                this.NotifyConfigurationChanged("ActiveDirectorySearchFilterTemplate");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the active directory search filter template field should be enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether the active directory search filter template field should be enabled.
        /// </value>
        public bool IsActiveDirectorySearchFilterTemplateFieldEnabled
        {
            get { return this.ucmaConfigurationPolicy.IsActiveDirectoryAuthenticationApplicable(this.moduleConfigurationDependencyPolicy); }
        }

        /// <summary>
        /// Gets a value indicating whether the active directory search filter template is visible.
        /// </summary>
        /// <value>
        /// A value indicating whether the active directory search filter template is visible.
        /// </value>
        public bool IsActiveDirectorySearchFilterTemplateFieldVisible
        {
            get { return this.ucmaConfigurationPolicy.IsActiveDirectoryAuthenticationApplicable(this.moduleConfigurationDependencyPolicy); }
        }

        /// <summary>
        /// Gets a value indicating whether the active directory authentication is visible.
        /// </summary>
        /// <value>
        /// A value indicating whether the active directory authentication is visible.
        /// </value>
        public bool IsActiveDirectoryAuthenticationVisible
        {
            get { return this.ucmaConfigurationPolicy.IsActiveDirectoryAuthenticationApplicable(this.moduleConfigurationDependencyPolicy); }
        }

        /// <summary>
        /// Gets the active directory domains.
        /// </summary>
        /// <value>
        /// The active directory domains.
        /// </value>
        public ObservableCollection<string> ActiveDirectoryDomains { get; }

        /// <summary>
        /// Gets a value indicating whether the active directory domains field should be enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether the active directory domains field should be enabled.
        /// </value>
        public bool IsActiveDirectoryDomainsFieldEnabled
        {
            get { return this.ucmaConfigurationPolicy.IsActiveDirectoryAuthenticationApplicable(this.moduleConfigurationDependencyPolicy); }
        }

        /// <summary>
        /// Gets a value indicating whether the active directory domains field is visible.
        /// </summary>
        /// <value>
        /// A value indicating whether the active directory domains field is visible.
        /// </value>
        public bool IsActiveDirectoryDomainsFieldVisible
        {
            get { return this.ucmaConfigurationPolicy.IsActiveDirectoryAuthenticationApplicable(this.moduleConfigurationDependencyPolicy); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether restrict by group membership is enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether restrict by group membership is enabled.
        /// </value>
        public bool IsRestrictByGroupMembershipEnabled
        {
            get
            {
                return this.ucmaAdaptorConfiguration.IsActiveDirectoryRestrictByGroupMembershipEnabled;
            }

            set
            {
                // Changing the restriction flag or the group name does not mark the search manager
                // as out of sync.
                if (value == this.IsRestrictByGroupMembershipEnabled)
                {
                    return;
                }

                this.ucmaAdaptorConfiguration.IsActiveDirectoryRestrictByGroupMembershipEnabled = value;

                this.NotifyConfigurationChanged("IsRestrictByGroupMembershipEnabled");
            }
        }

        /// <summary>
        /// Gets a value indicating whether restrict by group membership field is enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether restrict by group membership field is enabled.
        /// </value>
        public bool IsRestrictByGroupMembershipEnabledFieldEnabled
        {
            get { return this.ucmaConfigurationPolicy.IsActiveDirectoryAuthenticationApplicable(this.moduleConfigurationDependencyPolicy); }
        }

        /// <summary>
        /// Gets a value indicating whether restrict by group membership is enabled is visible.
        /// </summary>
        /// <value>
        /// A value indicating whether restrict by group membership is enabled is visible.
        /// </value>
        public bool IsRestrictByGroupMembershipEnabledFieldVisible
        {
            get { return this.ucmaConfigurationPolicy.IsActiveDirectoryAuthenticationApplicable(this.moduleConfigurationDependencyPolicy); }
        }

        /// <summary>
        /// Sets the selected restricted group distinguished name.
        /// </summary>
        /// <value>
        /// The selected restricted group distinguished name.
        /// </value>
        public string SelectedRestrictedGroupDistinguishedName
        {
            set
            {
                // This is a write-only entry point, so the binding for the selected item goes
                // through the same change check and notification as typed input.
                this.RestrictedGroupDistinguishedName = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the restricted active directory group name.
        /// </summary>
        /// <value>
        /// The name of the restricted active directory group name.
        /// </value>
        public string RestrictedGroupDistinguishedName
        {
            get
            {
                return this.ucmaAdaptorConfiguration.ActiveDirectoryRestrictedGroupDistinguishedName;
            }

            set
            {
                if (String.Equals(this.ucmaAdaptorConfiguration.ActiveDirectoryRestrictedGroupDistinguishedName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.ucmaAdaptorConfiguration.ActiveDirectoryRestrictedGroupDistinguishedName = value;

                this.NotifyConfigurationChanged("RestrictedGroupDistinguishedName");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the restricted active directory group name field should be enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether the restricted active directory group name field should be enabled.
        /// </value>
        public bool IsRestrictedGroupDistinguishedNameFieldEnabled
        {
            get { return this.ucmaConfigurationPolicy.IsActiveDirectoryAuthenticationApplicable(this.moduleConfigurationDependencyPolicy); }
        }

        /// <summary>
        /// Gets a value indicating whether the restricted active directory group name field is visible.
        /// </summary>
        /// <value>
        /// A value indicating whether the restricted active directory group name field is visible.
        /// </value>
        public bool IsRestrictedGroupDistinguishedNameFieldVisible
        {
            get { return this.ucmaConfigurationPolicy.IsActiveDirectoryAuthenticationApplicable(this.moduleConfigurationDependencyPolicy); }
        }

        /// <summary>
        /// Gets the restricted group auto complete results.
        /// </summary>
        /// <value>
        /// The restricted group auto complete results.
        /// </value>
        public ObservableCollection<string> RestrictedGroupAutoCompleteResults { get; }

        /// <summary>
        /// Gets the reset active directory search filter command.
        /// </summary>
        /// <value>
        /// The reset active directory search filter command.
        /// </value>
        public ICommand ResetActiveDirectorySearchFilterCommand { get; }

        /// <summary>
        /// Initializes the current view.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Both discovery methods are async void and are not awaited, so Initialize returns
            // before the lists are filled. Each method reports its own failures.
            InitializeActiveDirectoryForests();
            InitializeActiveDirectoryTrustedDomains();
        }

        /// <summary>
        /// Safely updates the group auto complete results asynchronously.
        /// </summary>
        public async Task SafeUpdateGroupAutoCompleteResultsAsync()
        {
            // Captured before any await, so log messages can compare the value at the start of the
            // search with the value when results arrive.
            var inputBoxValueWhenSearchStarted = RestrictedGroupDistinguishedName;

            // Configuration setters that affect the directory connection raise this flag. The
            // search manager receives the configuration only on the next search, and old results
            // and searches are dropped first because they were produced under the old settings.
            if (this.groupSearchManagerNeedsUpdating)
            {
                Logger.Verbose("Beginning updating group auto-complete results for current restricted group distinguished name '{0}' by setting configuration on the search manager as the search manager is flagged as being out of sync. The current search results and last search term will also be cleared.", inputBoxValueWhenSearchStarted);
                // The flag is cleared before the configuration is pushed, so a setter that raises
                // it again during the await below forces another refresh on the next call.
                this.groupSearchManagerNeedsUpdating = false;

                ResetAutoCompleteResultsAndCancelLastSearch();

                this.activeDirectoryGroupSearchManager.SetActiveDirectoryConfiguration(this.ucmaAdaptorConfiguration);
            }
            else
            {
                Logger.Verbose("Skipping setting configuration on the search manager as first stage of updating group auto-complete results for current input box value '{0}' as the search manager is flagged as being in sync.", inputBoxValueWhenSearchStarted);
            }

            var searchTermForCurrentSearch = this.groupsAutoCompleteBoxSearchTermUtilities.GetSearchTerm(RestrictedGroupDistinguishedName);

            // If the term matches the one that produced the current results, ignoring case, no new
            // search is started. This comparison is skipped while no results are recorded, which
            // is the state after every reset.
            if (this.searchTermUsedToPopulateCurrentGroupsAutoCompleteResults != null && searchTermForCurrentSearch.Equals(this.searchTermUsedToPopulateCurrentGroupsAutoCompleteResults, StringComparison.OrdinalIgnoreCase))
            {
                Logger.Verbose("Abandoning populating auto-complete results for current input box value '{0}' as the resolved search term '{1}' has not changed from the search term used to populate the current results of size '{2}'.", inputBoxValueWhenSearchStarted, searchTermForCurrentSearch, RestrictedGroupAutoCompleteResults.Count);

                return;
            }

            // Existing results are kept when the utilities judge them still relevant to the new
            // term. Otherwise they are cleared and any running search is cancelled before a new
            // one starts.
            if (this.searchTermUsedToPopulateCurrentGroupsAutoCompleteResults != null && !this.groupsAutoCompleteBoxSearchTermUtilities.AreResultsFromPreviousSearchTermStillRelevant(this.searchTermUsedToPopulateCurrentGroupsAutoCompleteResults, searchTermForCurrentSearch))
            {
                Logger.Verbose("Clearing current auto-complete results for previous search term '{0}' as the existing results will not be valid for the newly resolved search term '{1}' from current input box value '{2}'.", this.searchTermUsedToPopulateCurrentGroupsAutoCompleteResults, searchTermForCurrentSearch, inputBoxValueWhenSearchStarted);

                ResetAutoCompleteResultsAndCancelLastSearch();
            }
            else
            {
                Logger.Verbose("Skipping clearing current auto-complete results for previous search term '{0}' as any existing results will be valid for the newly resolved search term '{1}' from current input box value '{2}'.", this.searchTermUsedToPopulateCurrentGroupsAutoCompleteResults ?? "<none>", searchTermForCurrentSearch, inputBoxValueWhenSearchStarted);
            }

            try
            {
                // A fresh source is created only after a reset has disposed the previous one.
                // While no reset happens, consecutive searches share a single source.
                if (this.groupSearchCancellationTokenSource == null)
                {
                    this.groupSearchCancellationTokenSource = new CancellationTokenSource();
                }

                Logger.Verbose("Performing search to populate groups auto-complete box for current input box value '{0}' with search term '{1}' using group search manager '{2}'.", inputBoxValueWhenSearchStarted, searchTermForCurrentSearch, this.activeDirectoryGroupSearchManager);

                // The search runs with the token of the current source; any later call that resets
                // the results cancels this source, so an in-flight search ends in the
                // OperationCanceledException handler instead of writing stale results.
                var groupDistinguishedNames = await this.activeDirectoryGroupSearchManager
                    .SearchGroupsAsync(searchTermForCurrentSearch, this.groupSearchCancellationTokenSource.Token).ConfigureAwait(true);

                // The input box value is read again after the await, because the user may have
                // typed more while the search was running.
                var currentInputBoxValue = RestrictedGroupDistinguishedName;

                Logger.Verbose("Handling completion of groups search with results of size '{0}' for input box value '{1}' retrieved with search term '{2}' by determing whether results are still relevant for current input box value '{3}'.", groupDistinguishedNames.Count(), inputBoxValueWhenSearchStarted, searchTermForCurrentSearch, currentInputBoxValue);

                var searchTermForCurrentInputBoxValue = this.groupsAutoCompleteBoxSearchTermUtilities.GetSearchTerm(currentInputBoxValue);

                // Results are applied only if they still fit what the box holds now. A search for
                // an older term whose results no longer match the current term is discarded, so a
                // slow earlier search cannot overwrite the list for a newer term.
                if (!this.groupsAutoCompleteBoxSearchTermUtilities.AreResultsFromPreviousSearchTermStillRelevant(searchTermForCurrentSearch, searchTermForCurrentInputBoxValue))
                {
                    Logger.Verbose("Abandoning handling group search results of size '{0}' for input box value '{1}' retrieved with search term '{2}' as the results have been determined to not be relevant for current input box value '{3}' and hypothetical search term '{4}'.", groupDistinguishedNames.Count(), inputBoxValueWhenSearchStarted, searchTermForCurrentSearch, currentInputBoxValue, searchTermForCurrentInputBoxValue);
                }
                else
                {
                    Logger.Verbose("Processing group search results of size '{0}' for input box value '{1}' retrieved with search term '{2}' by clearing and re-populating auto-complete results collection as the results have been determined to not be relevant for current input box value '{3}' and hypothetical search term '{4}'.", groupDistinguishedNames.Count(), inputBoxValueWhenSearchStarted, searchTermForCurrentSearch, currentInputBoxValue, searchTermForCurrentInputBoxValue);

                    lock (this.collectionBindingLockObjectRegistry.GetLockObject(RestrictedGroupAutoCompleteResults))
                    {
                        RestrictedGroupAutoCompleteResults.Clear();

                        foreach (var groupDistinguishedName in groupDistinguishedNames.OrderBy(groupDistinguishedName => groupDistinguishedName, StringComparer.OrdinalIgnoreCase))
                        {
                            RestrictedGroupAutoCompleteResults.Add(groupDistinguishedName);
                        }

                        Logger.Info("The restricted group auto-complete results have been set as '{0}' items for input box value '{1}' retrieved with search term '{2}'. The current input box value is '{3}' and the current hypothetical search term is '{4}'.", groupDistinguishedNames.Count(), inputBoxValueWhenSearchStarted, searchTermForCurrentSearch, currentInputBoxValue, searchTermForCurrentInputBoxValue);

                        // The term is recorded inside the lock together with the results it
                        // produced, so the term and the collection always describe the same
                        // search.
                        this.searchTermUsedToPopulateCurrentGroupsAutoCompleteResults = searchTermForCurrentSearch;
                    }
                }
            }
            catch (OperationCanceledException operationCanceledException)
            {
                Logger.Verbose("Handling cancellation of searching for Active Directory groups for search term '{0}' by taking no action. See the exception for details.", operationCanceledException, searchTermForCurrentSearch);
            }
            catch (Exception exception)
            {
                // Critical exceptions are rethrown. Any other failure clears the results, which
                // also clears the recorded term, and shows the error to the user.
                if (ExceptionHelper.IsCriticalException(exception))
                {
                    throw;
                }

                Logger.Error("Failed to search for Active Directory groups with search term '{0}'. See the exception for details. The current auto-complete results will be cleared and the user will be notified.", exception, searchTermForCurrentSearch);

                ResetAutoCompleteResults();

                this.messageDisplayService.ShowError(TextResources.ActiveDirectoryGroupSearchErrorPromptTitle, String.Format(TextResources.ActiveDirectoryGroupSearchErrorPromptTextTemplate, exception));
            }
        }

        /// <summary>
        /// Handles a configuration update event.
        /// </summary>
        protected override void DoHandleConfigurationUpdate()
        {
            // Enabled and visible states come from the policies, which read the shared
            // configuration, so all of them are raised again whenever any configuration change is
            // reported.
            RaisePropertyChanged("IsActiveDirectoryDomainsFieldEnabled");
            RaisePropertyChanged("IsActiveDirectoryForestsFieldEnabled");
            RaisePropertyChanged("IsActiveDirectoryNamingContextFieldEnabled");
            RaisePropertyChanged("IsActiveDirectorySearchFilterTemplateFieldEnabled");
            RaisePropertyChanged("IsActiveDirectoryServerNameFieldEnabled");
            RaisePropertyChanged("IsActiveDirectoryServerPortFieldEnabled");
            RaisePropertyChanged("IsRestrictByGroupMembershipEnabledFieldEnabled");
            RaisePropertyChanged("IsRestrictedGroupDistinguishedNameFieldEnabled");

            RaisePropertyChanged("IsActiveDirectoryDomainsFieldVisible");
            RaisePropertyChanged("IsActiveDirectorySearchFilterTemplateFieldVisible");
            RaisePropertyChanged("IsRestrictByGroupMembershipEnabledFieldVisible");
            RaisePropertyChanged("IsRestrictedGroupDistinguishedNameFieldVisible");
        }

        /// <summary>
        /// Resets the group auto-complete results and cancels the last search if active.
        /// </summary>
        private void ResetAutoCompleteResultsAndCancelLastSearch()
        {
            // The source is disposed as well as cancelled, so the field is set to null; the next
            // search then creates a new source instead of using a disposed one.
            this.groupSearchCancellationTokenSource?.CancelAndDispose();

            this.groupSearchCancellationTokenSource = null;

            ResetAutoCompleteResults();
        }

        /// <summary>
        /// Resets the group auto-complete results.
        /// </summary>
        private void ResetAutoCompleteResults()
        {
            // This clears the collection without taking its registry lock, unlike the population
            // path.
            RestrictedGroupAutoCompleteResults.Clear();

            this.searchTermUsedToPopulateCurrentGroupsAutoCompleteResults = null;
        }

        /// <summary>
        /// Resets the active directory search filter template.
        /// </summary>
        private void ResetActiveDirectorySearchFilterTemplate()
        {
            Logger.Verbose("Handling search filter reset button click by setting search filter template from '{0}' to '{1}'.", ActiveDirectorySearchFilterTemplate, DefaultSearchFilterTemplate);

            // This goes through the property setter, so the reset marks the search manager as out
            // of sync and raises the change notification like an edit would.
            ActiveDirectorySearchFilterTemplate = DefaultSearchFilterTemplate;
        }

        /// <summary>
        /// Initializes the active directory forests.
        /// </summary>
        private async void InitializeActiveDirectoryForests()
        {
            try
            {
                // Discovery runs through the scheduler. ConfigureAwait(true) brings the
                // continuation back to the captured context, which is where the collection is
                // updated.
                var forests = await this.schedulerService.ScheduleAsync(_ => this.activeDirectoryManager.GetKnownForests()).ConfigureAwait(true);

                Logger.Verbose("Adding discovered Active Directory forests '{0}' to '{1}' existing forests.", string.Join(", ", forests), string.Join(", ", ActiveDirectoryForests));

                lock (this.collectionBindingLockObjectRegistry.GetLockObject(ActiveDirectoryForests))
                {
                    // Discovered forests are merged ignoring case, so a forest that differs only
                    // in casing from an existing entry is not added again.
                    foreach (var forest in forests.Where(f => !ActiveDirectoryForests.Contains(f, StringComparer.OrdinalIgnoreCase)))
                    {
                        ActiveDirectoryForests.Add(forest);
                    }
                }

                Logger.Info("Available Active Directory forests have been resolved as '{0}'.", string.Join(", ", ActiveDirectoryForests));
            }
            catch (Exception exception)
            {
                if (ExceptionHelper.IsCriticalException(exception))
                {
                    throw;
                }

                Logger.Error("Failed to initialize the Active Directory forests. See the exception for details.", exception);

                this.messageDisplayService.ShowError("Error discovering Active Directory forests", $"An error occurred when trying to discover the Active Directory forests: '{exception}'.");
            }
        }

        /// <summary>
        /// Initializes the active directory trusted domains.
        /// </summary>
        private async void InitializeActiveDirectoryTrustedDomains()
        {
            try
            {
                var domains = await this.schedulerService.ScheduleAsync(_ => this.activeDirectoryManager.GetKnownDomains()).ConfigureAwait(true);

                Logger.Verbose("Adding discovered Active Directory domains '{0}' to '{1}' existing domains.", string.Join(", ", domains), string.Join(", ", ActiveDirectoryDomains));

                lock (this.collectionBindingLockObjectRegistry.GetLockObject(ActiveDirectoryDomains))
                {
                    // Domains are merged ignoring case, like the forests.
                    foreach (var domain in domains.Where(d => !ActiveDirectoryDomains.Contains(d, StringComparer.OrdinalIgnoreCase)))
                    {
                        ActiveDirectoryDomains.Add(domain);
                    }
                }

                Logger.Info("Available Active Directory domains have been resolved as '{0}'.", string.Join(", ", ActiveDirectoryDomains));
            }
            catch (Exception exception)
            {
                // Unlike the forest discovery, this handler does not rethrow critical exceptions;
                // every exception is logged and shown.
                Logger.Error("Failed to initialize the Active Directory trusted domains. See the exception for details.", exception);

                this.messageDisplayService.ShowError("Error discovering Active Directory trusted domains", $"An error occurred when trying to discover the Active Directory trusted domains: '{exception}'.");
            }
        }

        /// <summary>
        /// Adds the property to error mappings.
        /// </summary>
        private void AddPropertyToErrorMappings()
        {
            // Each validation error code is mapped to the property that shows the error. Both
            // search filter codes point to the same field.
            AddErrorMapping(UcmaValidationErrorCode.ActiveDirectoryRestrictedMembershipGroupIsNotSpecified, "RestrictedGroupDistinguishedName");
            AddErrorMapping(UcmaValidationErrorCode.ActiveDirectoryServerNameNotSpecified, "ActiveDirectoryServerName");
            AddErrorMapping(UcmaValidationErrorCode.ActiveDirectoryForestNameNotSpecified, "SelectedActiveDirectoryForest");
            AddErrorMapping(UcmaValidationErrorCode.ActiveDirectoryServerPortInvalid, "ActiveDirectoryServerPort");
            AddErrorMapping(UcmaValidationErrorCode.ActiveDirectoryTimeoutInvalid, "ActiveDirectoryTimeout");
            AddErrorMapping(UcmaValidationErrorCode.ActiveDirectoryNamingContextNotSpecified, "ActiveDirectoryNamingContext");
            // A template that is empty, or one with more than one substitution token, is reported
            // against the filter field. The default template uses only {0}, repeated three times,
            // which counts as a single token.
            AddErrorMapping(UcmaValidationErrorCode.ActiveDirectorySearchFilterTemplateNotSpecified, "ActiveDirectorySearchFilterTemplate");
            AddErrorMapping(UcmaValidationErrorCode.ActiveDirectorySearchFilterTemplateInvalid, "ActiveDirectorySearchFilterTemplate");
        }
    }
}
