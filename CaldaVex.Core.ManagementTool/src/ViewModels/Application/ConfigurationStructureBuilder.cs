/*
 * Builds the tree of settings pages for the management tool and the flat list of page view models
 * behind it, from one ConfigurationBundle. The constructor stores the services that pages need,
 * and With gathers the enabled features and the module configuration dependency policy; both are
 * kept on the builder between calls. Build walks a fixed sequence of private Add methods. Each one
 * asks the page factory for a view model, initializes it, appends it to the page list and hangs a
 * tree item for it under the given parent collection. Some sections are added only when the policy
 * allows them, and feature pages only for features passed to With.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.GroupAliases;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using CaldaVex.Core.Host.Data.Licensing;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;

namespace CaldaVex.Core.ManagementTool.ViewModels.Application
{
    /// <summary>
    /// Default implementation of <see cref="IConfigurationStructureBuilder"/>.
    /// </summary>
    internal sealed class ConfigurationStructureBuilder
        : IConfigurationStructureBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationStructureBuilder"/> class.
        /// </summary>
        /// <param name="displayService">
        /// Display service for showing instances of <see cref="String"/> resource messages.
        /// </param>
        /// <param name="schedulerService">
        /// Scheduler service.
        /// </param>
        /// <param name="configurationPageViewModelFactory">
        /// <see cref="IConfigurationPageViewModelFactory"/> implementation to use for the construction of page view models.
        /// </param>
        /// <param name="licenseTokenHandler">
        /// License token handler to use.
        /// </param>
        /// <param name="fileUtilities">
        /// File utilities.
        /// </param>
        /// <param name="activeDirectoryConfigurationResolver">
        /// Active Directory configuration resolver to use.
        /// </param>
        /// <param name="ldapConnectionActiveDirectorySearcherFactory">
        /// Factory for building Active Directory searchers using connection data.
        /// </param>
        /// <param name="hostWindowsServiceName">
        /// Host Windows service name.
        /// </param>
        /// <param name="ucmaConfigurationPolicy">
        /// UCMA configuration policy to use.
        /// </param>
        /// <param name="groupAliasesConfigurationPolicy">
        /// Group aliases configuration policy to use.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="displayService"/> is <c>null</c>.
        /// -or-
        /// <paramref name="schedulerService"/> is <c>null</c>.
        /// -or-
        /// <paramref name="configurationPageViewModelFactory"/> is <c>null</c>.
        /// -or-
        /// <paramref name="licenseTokenHandler"/> is <c>null</c>.
        /// -or-
        /// <paramref name="fileUtilities"/> is <c>null</c>.
        /// -or-
        /// <paramref name="activeDirectoryConfigurationResolver"/> is <c>null</c>.
        /// -or-
        /// <paramref name="ldapConnectionActiveDirectorySearcherFactory"/> is <c>null</c>.
        /// -or-
        /// <paramref name="ucmaConfigurationPolicy"/> is <c>null</c>.
        /// -or-
        /// <paramref name="groupAliasesConfigurationPolicy"/> is <c>null</c>.
        /// </exception>
        public ConfigurationStructureBuilder(
            IMessageDisplayService displayService,
            ISchedulerService schedulerService,
            IConfigurationPageViewModelFactory configurationPageViewModelFactory,
            ILicenseTokenHandler licenseTokenHandler,
            IFileUtilities fileUtilities,
            IActiveDirectoryConfigurationResolver activeDirectoryConfigurationResolver,
            ILdapConnectionActiveDirectorySearcherFactory ldapConnectionActiveDirectorySearcherFactory,
            String hostWindowsServiceName,
            IUcmaConfigurationPolicy ucmaConfigurationPolicy,
            IGroupAliasesConfigurationPolicy groupAliasesConfigurationPolicy)
        {
            // Each reference argument is checked in turn, so the first null one throws before any
            // field is assigned and no half-built instance escapes. The service name string is
            // stored as given; it is only forwarded to the custom preferences page factory call.
            AssertionHelper.NotNull(displayService, nameof(displayService));
            AssertionHelper.NotNull(schedulerService, nameof(schedulerService));
            AssertionHelper.NotNull(configurationPageViewModelFactory, nameof(configurationPageViewModelFactory));
            AssertionHelper.NotNull(licenseTokenHandler, nameof(licenseTokenHandler));
            AssertionHelper.NotNull(fileUtilities, nameof(fileUtilities));
            AssertionHelper.NotNull(activeDirectoryConfigurationResolver, nameof(activeDirectoryConfigurationResolver));
            AssertionHelper.NotNull(ldapConnectionActiveDirectorySearcherFactory, nameof(ldapConnectionActiveDirectorySearcherFactory));
            AssertionHelper.NotNull(ucmaConfigurationPolicy, nameof(ucmaConfigurationPolicy));
            AssertionHelper.NotNull(groupAliasesConfigurationPolicy, nameof(groupAliasesConfigurationPolicy));

            // These services are stored once and passed unchanged to every page view model that
            // Build creates, so all pages from this builder share the same display, scheduler and
            // directory helpers.
            this.displayService = displayService;
            this.schedulerService = schedulerService;
            this.configurationPageViewModelFactory = configurationPageViewModelFactory;
            this.licenseTokenHandler = licenseTokenHandler;
            this.fileUtilities = fileUtilities;
            this.activeDirectoryConfigurationResolver = activeDirectoryConfigurationResolver;
            this.ldapConnectionActiveDirectorySearcherFactory = ldapConnectionActiveDirectorySearcherFactory;
            // Only AddCustomPreferencesRepositoryFeatureConfiguration reads this value, passing it
            // to the factory for the custom preferences repository page.
            this.hostWindowsServiceName = hostWindowsServiceName;
            this.ucmaConfigurationPolicy = ucmaConfigurationPolicy;
            this.groupAliasesConfigurationPolicy = groupAliasesConfigurationPolicy;

            // The feature set starts empty and the dependency policy starts null, so a Build made
            // before any With call adds only the ungated pages plus an empty Feature category.
            this.features = new HashSet<ModuleIdentifier>();
        }

        /// <summary>
        /// Configures the <see cref="IConfigurationStructureBuilder"/> to build with the given features.
        /// </summary>
        /// <param name="newFeatures">
        /// Features to build.
        /// </param>
        /// <param name="newModuleConfigurationDependencyPolicy">
        /// Module configuration dependency policy to apply.
        /// </param>
        /// <returns>
        /// <c>this</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="newFeatures"/> is <c>null</c>.
        /// -or-
        /// <paramref name="newModuleConfigurationDependencyPolicy"/> is <c>null</c>.
        /// </exception>
        public IConfigurationStructureBuilder With(IEnumerable<ModuleIdentifier> newFeatures, IModuleConfigurationDependencyPolicy newModuleConfigurationDependencyPolicy)
        {
            // Both arguments are checked before any state changes, so a null argument leaves the
            // policy and feature set exactly as they were.
            AssertionHelper.NotNull(newFeatures, nameof(newFeatures));
            AssertionHelper.NotNull(newModuleConfigurationDependencyPolicy, nameof(newModuleConfigurationDependencyPolicy));

            // On the first call the policy is simply stored; it is the only place the field goes
            // from null to non-null.
            if (this.moduleConfigurationDependencyPolicy == null)
            {
                this.moduleConfigurationDependencyPolicy = newModuleConfigurationDependencyPolicy;
            }
            else
            {
                // Later calls wrap the existing policy and the new one in a composite, nesting as
                // calls repeat: after calls with P1, P2 and P3 the field holds
                // Composite(Composite(P1, P2), P3). The policy is replaced before the features are
                // enumerated, so an enumeration that throws still leaves the new policy in place.
                this.moduleConfigurationDependencyPolicy = new CompositeModuleConfigurationDependencyPolicy(
                    EnumerableUtilities.CreateEnumerable(this.moduleConfigurationDependencyPolicy, newModuleConfigurationDependencyPolicy)
                );
            }
            
            // Features accumulate across calls and are never removed; the set ignores duplicates,
            // so passing MobileChat in two calls still yields one mobile chat subtree.
            foreach (ModuleIdentifier feature in newFeatures)
            {
                this.features.Add(feature);
            }

            // Returning the same instance lets callers chain several With calls before Build.
            return this;
        }

        /// <summary>
        /// Builds a <see cref="ConfigurationStructure"/> based on the given <see cref="ConfigurationBundle"/>.
        /// </summary>
        /// <param name="configuration">
        /// Configuration data.
        /// </param>
        /// <returns>
        /// <see cref="ConfigurationStructure"/> object.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="configuration"/> is <c>null</c>.
        /// </exception>
        public ConfigurationStructure Build(ConfigurationBundle configuration)
        {
            // The configuration is checked here once, and the same bundle is then handed to every
            // Add method, which reads its own section (General, UcmaAdaptor, AddIns and so on)
            // from it.
            AssertionHelper.NotNull(configuration, nameof(configuration));

            // New lists are made on each call, so every Build yields fresh, separately initialized
            // page instances, while the features and policy set by With carry over between calls.
            List<ConfigurationTreeItem> structure = new List<ConfigurationTreeItem>();
            List<PageViewModelBase> pages = new List<PageViewModelBase>();

            // The call order below is the order of the top-level menu items and of the page list.
            // License, logging and general pages are always present and always come first, even
            // when no policy has been set yet, in which case the factory receives a null policy.
            AddLicenseConfiguration(structure, pages, configuration);
            AddLoggingConfiguration(structure, pages, configuration);
            AddGeneralConfiguration(structure, pages, configuration);

            // Every gated section tests the policy for null first, so with no With call all
            // optional sections are skipped rather than throwing.
            if (this.moduleConfigurationDependencyPolicy != null && this.moduleConfigurationDependencyPolicy.AddInsEnabled)
            {
                AddAddInsFeatureConfiguration(structure, pages, configuration);
            }

            // The UCMA adaptor and Active Directory pages are unconditional and sit between the
            // add-ins page and the optional Exchange page.
            AddUcmaAdaptorConfiguration(structure, pages, configuration);
            AddActiveDirectoryConfiguration(structure, pages, configuration);
            // Whether Exchange applies is decided by the UCMA configuration policy, given the
            // current module policy, rather than by a flag on the module policy itself.
            if (this.moduleConfigurationDependencyPolicy != null
                && this.ucmaConfigurationPolicy.IsExchangeConnectivityApplicable(this.moduleConfigurationDependencyPolicy))
            {
                AddExchangeConfiguration(structure, pages, configuration);
            }

            // Network and call routing pages each depend on a single flag read directly from the
            // module policy.
            if (this.moduleConfigurationDependencyPolicy != null && this.moduleConfigurationDependencyPolicy.IsNetworkProxySupported)
            {
                AddNetworkConfiguration(structure, pages, configuration);
            }

            if (this.moduleConfigurationDependencyPolicy != null && this.moduleConfigurationDependencyPolicy.IsAudioCallingSupported)
            {
                AddCallRoutingConfiguration(structure, pages, configuration);
            }

            // Group aliases follow the same pattern as Exchange: the separate group aliases policy
            // judges the current module policy.
            if (this.moduleConfigurationDependencyPolicy != null
                && this.groupAliasesConfigurationPolicy.IsGroupAliasesApplicable(this.moduleConfigurationDependencyPolicy))
            {
                AddGroupAliasesConfiguration(structure, pages, configuration);
            }

            if (this.moduleConfigurationDependencyPolicy != null && this.moduleConfigurationDependencyPolicy.AreCustomPreferencesSupported)
            {
                AddCustomPreferencesRepositoryFeatureConfiguration(structure, pages, configuration);
            }

            // Advanced is always the last page-backed top-level item and is followed only by the
            // Feature category. For example, with features {PrivateApi} and a policy whose gates
            // are all false, the top level is License, Logging, General, UCMA, Active Directory,
            // Advanced and Feature, which makes 7 items and 8 pages (the web page and its
            // authentication child included).
            AddAdvancedConfiguration(structure, pages, configuration);
            // The Feature category is appended even when no listed feature was enabled, so the
            // tree always ends with it, possibly with no children.
            AddFeatureConfigurations(structure, pages, configuration);
            
            // The page list is flat and includes pages of nested items, so it can hold more
            // entries than the top-level structure.
            return new ConfigurationStructure(structure, pages);
        }

        /// <summary>
        /// Adds the Active Directory page, built from the UCMA adaptor section together with the
        /// display and scheduler services and the current policy.
        /// </summary>
        private void AddActiveDirectoryConfiguration(
            ICollection<ConfigurationTreeItem> structure,
            ICollection<PageViewModelBase> pages,
            ConfigurationBundle configuration)
        {
            AssertionHelper.NotNull(structure, nameof(structure));
            AssertionHelper.NotNull(pages, nameof(pages));
            AssertionHelper.NotNull(configuration, nameof(configuration));

            // The current policy is passed as it stands, and it is null if With was never called.
            PageViewModelBase activePageViewModel = this.configurationPageViewModelFactory.CreateActiveDirectoryConfigurationViewModel(
                configuration.UcmaAdaptor,
                this.displayService,
                this.schedulerService,
                this.moduleConfigurationDependencyPolicy
            );
            // Initialize runs before the page is published in either collection, so callers of
            // Build receive only initialized pages. The same order is followed by every Add
            // method.
            activePageViewModel.Initialize();
            pages.Add(activePageViewModel);
            structure.Add(new ConfigurationTreeItem(TextResources.ActiveDirectoryConfigurationMenuItem) {Page = activePageViewModel});
        }

        /// <summary>
        /// Adds the license page, which needs the most collaborators of any page: the general and
        /// UCMA sections, the license token handler, file utilities, and the Active Directory
        /// resolver and searcher factory.
        /// </summary>
        private void AddLicenseConfiguration(
            ICollection<ConfigurationTreeItem> structure,
            ICollection<PageViewModelBase> pages,
            ConfigurationBundle configuration)
        {
            AssertionHelper.NotNull(structure, nameof(structure));
            AssertionHelper.NotNull(pages, nameof(pages));
            AssertionHelper.NotNull(configuration, nameof(configuration));

            // Both the General and UcmaAdaptor sections of the same bundle are passed in, so this
            // page sees the live section objects that other pages also receive.
            PageViewModelBase licenseConfigurationPage = this.configurationPageViewModelFactory.CreateLicenseConfigurationViewModel(configuration.General, this.licenseTokenHandler, this.fileUtilities, this.displayService, this.moduleConfigurationDependencyPolicy, configuration.UcmaAdaptor, this.schedulerService, this.activeDirectoryConfigurationResolver, this.ldapConnectionActiveDirectorySearcherFactory);
            licenseConfigurationPage.Initialize();
            pages.Add(licenseConfigurationPage);
            structure.Add(new ConfigurationTreeItem(TextResources.LicenseConfigurationMenuItem) {Page = licenseConfigurationPage});
        }

        /// <summary>
        /// Adds the logging page, which works only from the General section and the display
        /// service.
        /// </summary>
        private void AddLoggingConfiguration(
            ICollection<ConfigurationTreeItem> structure,
            ICollection<PageViewModelBase> pages,
            ConfigurationBundle configuration)
        {
            AssertionHelper.NotNull(structure, nameof(structure));
            AssertionHelper.NotNull(pages, nameof(pages));
            AssertionHelper.NotNull(configuration, nameof(configuration));

            // This factory call receives no dependency policy, so the logging page does not vary
            // with the enabled modules.
            PageViewModelBase loggingConfigurationPage = this.configurationPageViewModelFactory.CreateLoggingConfigurationViewModel(configuration.General, this.displayService);
            loggingConfigurationPage.Initialize();
            pages.Add(loggingConfigurationPage);
            structure.Add(new ConfigurationTreeItem(TextResources.LoggingConfigurationMenuItem) {Page = loggingConfigurationPage});
        }

        /// <summary>
        /// Adds the general settings page from the General section and the current policy.
        /// </summary>
        private void AddGeneralConfiguration(
            ICollection<ConfigurationTreeItem> structure,
            ICollection<PageViewModelBase> pages,
            ConfigurationBundle configuration)
        {
            AssertionHelper.NotNull(structure, nameof(structure));
            AssertionHelper.NotNull(pages, nameof(pages));
            AssertionHelper.NotNull(configuration, nameof(configuration));

            // The policy passed here may be null or a composite, depending on how many times With
            // was called before Build.
            PageViewModelBase generalConfigurationPage = this.configurationPageViewModelFactory.CreateGeneralConfigurationViewModel(configuration.General, this.moduleConfigurationDependencyPolicy);
            generalConfigurationPage.Initialize();
            pages.Add(generalConfigurationPage);
            structure.Add(new ConfigurationTreeItem(TextResources.GeneralConfigurationMenuItem) {Page = generalConfigurationPage});
        }

        /// <summary>
        /// Adds the UCMA adaptor page, which reads both the UcmaAdaptor and General sections.
        /// </summary>
        private void AddUcmaAdaptorConfiguration(
            ICollection<ConfigurationTreeItem> structure,
            ICollection<PageViewModelBase> pages,
            ConfigurationBundle configuration)
        {
            AssertionHelper.NotNull(structure, nameof(structure));
            AssertionHelper.NotNull(pages, nameof(pages));
            AssertionHelper.NotNull(configuration, nameof(configuration));

            // The section objects come straight from the bundle, so this page and the Active
            // Directory, Exchange, license and custom preferences pages are all handed the same
            // UcmaAdaptor instance.
            PageViewModelBase ucmaAdaptorConfigurationPage = this.configurationPageViewModelFactory.CreateUcmaAdaptorConfigurationViewModel(configuration.UcmaAdaptor, configuration.General, this.displayService, this.moduleConfigurationDependencyPolicy);
            ucmaAdaptorConfigurationPage.Initialize();
            pages.Add(ucmaAdaptorConfigurationPage);
            structure.Add(new ConfigurationTreeItem(TextResources.UcmaAdaptorConfigurationMenuItem) {Page = ucmaAdaptorConfigurationPage});
        }

        /// <summary>
        /// Builds the Feature category node and fills its Children with one subtree per enabled
        /// feature, in the fixed order web client, mobile chat, Foundation API.
        /// </summary>
        private void AddFeatureConfigurations(
            ICollection<ConfigurationTreeItem> structure,
            ICollection<PageViewModelBase> pages,
            ConfigurationBundle configuration)
        {
            AssertionHelper.NotNull(structure, nameof(structure));
            AssertionHelper.NotNull(pages, nameof(pages));
            AssertionHelper.NotNull(configuration, nameof(configuration));

            // This category label is a literal rather than a TextResources entry, and the node is
            // given no Page, so it only groups its children and adds nothing to the page list.
            ConfigurationTreeItem featureCategory = new ConfigurationTreeItem("Feature");

            // The web client pages are tied to the PrivateApi module identifier, not to an
            // identifier named after the web client.
            if (this.features.Contains(ModuleIdentifier.PrivateApi))
            {
                // The category's Children collection is passed as the target, so the web client
                // item and its own children nest one level below Feature, while their pages still
                // go into the flat list.
                AddWebClientFeatureConfiguration(featureCategory.Children, pages, configuration);
            }

            // Mobile chat pulls in five pages: the feature page and its four sub-pages.
            if (this.features.Contains(ModuleIdentifier.MobileChat))
            {
                AddMobileChatFeatureConfiguration(featureCategory.Children, pages, configuration);
            }

            if (this.features.Contains(ModuleIdentifier.FoundationApi))
            {
                AddFoundationApiFeatureConfiguration(featureCategory.Children, pages, configuration);
            }

            // The category is attached only after its children are filled, and it is attached
            // whether or not any child was added.
            structure.Add(featureCategory);
        }

        /// <summary>
        /// Adds the add-ins page from the AddIns section; Build calls it only when the policy has
        /// add-ins enabled.
        /// </summary>
        private void AddAddInsFeatureConfiguration(
            ICollection<ConfigurationTreeItem> structure,
            ICollection<PageViewModelBase> pages,
            ConfigurationBundle configuration)
        {
            AssertionHelper.NotNull(structure, nameof(structure));
            AssertionHelper.NotNull(pages, nameof(pages));
            AssertionHelper.NotNull(configuration, nameof(configuration));

            // Only the AddIns section is passed, and no services are passed.
            PageViewModelBase viewModel = this.configurationPageViewModelFactory.CreateAddInsConfigurationViewModel(configuration.AddIns);
            viewModel.Initialize();
            pages.Add(viewModel);
            structure.Add(new ConfigurationTreeItem(TextResources.AddInConfigurationMenuItem) {Page = viewModel});
        }
        
        /// <summary>
        /// Adds the call routing page from the CallRouting section; Build calls it only when audio
        /// calling is supported.
        /// </summary>
        private void AddCallRoutingConfiguration(
            ICollection<ConfigurationTreeItem> structure,
            ICollection<PageViewModelBase> pages,
            ConfigurationBundle configuration)
        {
            AssertionHelper.NotNull(structure, nameof(structure));
            AssertionHelper.NotNull(pages, nameof(pages));
            AssertionHelper.NotNull(configuration, nameof(configuration));

            // The factory gets only the CallRouting section, with no services or policy.
            PageViewModelBase viewModel = this.configurationPageViewModelFactory.CreateCallRoutingConfigurationViewModel(configuration.CallRouting);
            viewModel.Initialize();
            pages.Add(viewModel);
            structure.Add(new ConfigurationTreeItem(TextResources.CallRoutingMenuItem) {Page = viewModel});
        }

        /// <summary>
        /// Adds the group aliases page. Build calls it only when the group aliases policy judges it
        /// applicable and the module policy is non-null.
        /// </summary>
        private void AddGroupAliasesConfiguration(
            ICollection<ConfigurationTreeItem> structure,
            ICollection<PageViewModelBase> pages,
            ConfigurationBundle configuration)
        {
            AssertionHelper.NotNull(structure, nameof(structure));
            AssertionHelper.NotNull(pages, nameof(pages));
            AssertionHelper.NotNull(configuration, nameof(configuration));

            // The policy passed here is non-null, since Build checks it before calling this
            // method.
            PageViewModelBase viewModel = this.configurationPageViewModelFactory.CreateGroupAliasesConfigurationViewModel(
                configuration.GroupAliases,
                configuration.General,
                this.moduleConfigurationDependencyPolicy,
                this.schedulerService,
                this.displayService
            );
            viewModel.Initialize();
            pages.Add(viewModel);
            structure.Add(new ConfigurationTreeItem(TextResources.GroupAliasesMenuItem) {Page = viewModel});
        }

        /// <summary>
        /// Adds the web client item under the given parent and then nests the web authentication
        /// item beneath it.
        /// </summary>
        private void AddWebClientFeatureConfiguration(
            ICollection<ConfigurationTreeItem> structure,
            ICollection<PageViewModelBase> pages,
            ConfigurationBundle configuration)
        {
            AssertionHelper.NotNull(structure, nameof(structure));
            AssertionHelper.NotNull(pages, nameof(pages));
            AssertionHelper.NotNull(configuration, nameof(configuration));

            // The web page and its authentication child are both built from the same
            // WebClientFeature section.
            PageViewModelBase webFeaturePage = this.configurationPageViewModelFactory.CreateWebClientFeatureConfigurationViewModel(configuration.WebClientFeature, this.displayService);
            webFeaturePage.Initialize();
            ConfigurationTreeItem webFeature = new ConfigurationTreeItem(TextResources.WebConfigurationMenuItem) {Page = webFeaturePage};
            pages.Add(webFeaturePage);
            structure.Add(webFeature);

            // The child is added after the parent page, so in the flat page list the web page
            // comes immediately before the authentication page.
            AddWebAuthenticationConfiguration(webFeature.Children, pages, configuration);
        }

        /// <summary>
        /// Adds the web authentication page under the web client item;
        /// AddWebClientFeatureConfiguration is its only caller.
        /// </summary>
        private void AddWebAuthenticationConfiguration(
            ICollection<ConfigurationTreeItem> structure,
            ICollection<PageViewModelBase> pages,
            ConfigurationBundle configuration)
        {
            AssertionHelper.NotNull(structure, nameof(structure));
            AssertionHelper.NotNull(pages, nameof(pages));
            AssertionHelper.NotNull(configuration, nameof(configuration));

            // The authentication page receives the same WebClientFeature section as its parent
            // page, so edits on either page act on one section object.
            PageViewModelBase authenticationPage = this.configurationPageViewModelFactory.CreateWebAuthenticationViewModel(configuration.WebClientFeature, this.displayService);
            authenticationPage.Initialize();
            pages.Add(authenticationPage);
            structure.Add(new ConfigurationTreeItem(TextResources.WebAuthenticationConfigurationMenuItem) {Page = authenticationPage});
        }

        /// <summary>
        /// Adds the Apple push sub-page under the mobile chat item, built from the
        /// MobileChatFeature section and the display service.
        /// </summary>
        private void AddMobileChatAppleFeatureConfiguration(
            ICollection<ConfigurationTreeItem> structure,
            ICollection<PageViewModelBase> pages,
            ConfigurationBundle configuration)
        {
            AssertionHelper.NotNull(structure, nameof(structure));
            AssertionHelper.NotNull(pages, nameof(pages));
            AssertionHelper.NotNull(configuration, nameof(configuration));

            // Unlike the Android sub-page, this factory call also receives the display service.
            PageViewModelBase appleFeaturePage = this.configurationPageViewModelFactory.CreateMobileChatAppleFeatureConfigurationViewModel(configuration.MobileChatFeature, this.displayService);
            appleFeaturePage.Initialize();
            pages.Add(appleFeaturePage);
            structure.Add(new ConfigurationTreeItem(TextResources.MobileChatAppleConfigurationMenuItem) {Page = appleFeaturePage});
        }

        /// <summary>
        /// Adds the Android sub-page under the mobile chat item; it is the first of the four mobile
        /// chat children.
        /// </summary>
        private void AddMobileChatAndroidFeatureConfiguration(
            ICollection<ConfigurationTreeItem> structure,
            ICollection<PageViewModelBase> pages,
            ConfigurationBundle configuration)
        {
            AssertionHelper.NotNull(structure, nameof(structure));
            AssertionHelper.NotNull(pages, nameof(pages));
            AssertionHelper.NotNull(configuration, nameof(configuration));

            // Only the MobileChatFeature section is passed, with no services.
            PageViewModelBase androidFeaturePage = this.configurationPageViewModelFactory.CreateMobileChatAndroidFeatureConfigurationViewModel(configuration.MobileChatFeature);
            androidFeaturePage.Initialize();
            pages.Add(androidFeaturePage);
            structure.Add(new ConfigurationTreeItem(TextResources.MobileChatAndroidConfigurationMenuItem) {Page = androidFeaturePage});
        }

        /// <summary>
        /// Adds the server pooling sub-page under the mobile chat item.
        /// </summary>
        private void AddMobileChatServerPoolingFeatureConfiguration(
            ICollection<ConfigurationTreeItem> structure,
            ICollection<PageViewModelBase> pages,
            ConfigurationBundle configuration)
        {
            AssertionHelper.NotNull(structure, nameof(structure));
            AssertionHelper.NotNull(pages, nameof(pages));
            AssertionHelper.NotNull(configuration, nameof(configuration));

            // This is the only mobile chat sub-page given the scheduler service as well as the
            // display service.
            PageViewModelBase serverPoolingFeaturePage = this.configurationPageViewModelFactory.CreateMobileChatServerPoolingConfigurationViewModel(configuration.MobileChatFeature, this.schedulerService, this.displayService);
            serverPoolingFeaturePage.Initialize();
            pages.Add(serverPoolingFeaturePage);
            structure.Add(new ConfigurationTreeItem(TextResources.MobileChatServerPoolingConfigurationMenuItem) {Page = serverPoolingFeaturePage});
        }

        /// <summary>
        /// Adds the custom preferences repository page; Build calls it only when the policy reports
        /// that custom preferences are supported.
        /// </summary>
        private void AddCustomPreferencesRepositoryFeatureConfiguration(
            ICollection<ConfigurationTreeItem> structure,
            ICollection<PageViewModelBase> pages,
            ConfigurationBundle configuration)
        {
            AssertionHelper.NotNull(structure, nameof(structure));
            AssertionHelper.NotNull(pages, nameof(pages));
            AssertionHelper.NotNull(configuration, nameof(configuration));

            // This is the only page that receives the host Windows service name, alongside the
            // General and UcmaAdaptor sections and the policy.
            PageViewModelBase repositoryPage = this.configurationPageViewModelFactory.CreateCustomPreferencesRepositoryConfigurationViewModel(configuration.General, configuration.UcmaAdaptor, this.moduleConfigurationDependencyPolicy, hostWindowsServiceName, displayService);
            repositoryPage.Initialize();
            pages.Add(repositoryPage);
            structure.Add(new ConfigurationTreeItem(TextResources.CustomPreferencesRepositoryConfigurationMenuItem) {Page = repositoryPage});
        }

        /// <summary>
        /// Adds the mobile policies sub-page, the last of the four children under the mobile chat
        /// item.
        /// </summary>
        private void AddMobilePoliciesConfiguration(
            ICollection<ConfigurationTreeItem> structure,
            ICollection<PageViewModelBase> pages,
            ConfigurationBundle configuration)
        {
            AssertionHelper.NotNull(structure, nameof(structure));
            AssertionHelper.NotNull(pages, nameof(pages));
            AssertionHelper.NotNull(configuration, nameof(configuration));

            // The factory gets only the MobileChatFeature section, so this page edits the same
            // section object as the other mobile chat pages.
            PageViewModelBase serverPoolingFeaturePage = this.configurationPageViewModelFactory.CreateMobilePoliciesConfigurationViewModel(configuration.MobileChatFeature);
            serverPoolingFeaturePage.Initialize();
            pages.Add(serverPoolingFeaturePage);
            structure.Add(new ConfigurationTreeItem(TextResources.MobilePoliciesConfigurationMenuItem) {Page = serverPoolingFeaturePage});
        }

        /// <summary>
        /// Adds the mobile chat feature item and then its four sub-pages as children.
        /// </summary>
        private void AddMobileChatFeatureConfiguration(
            ICollection<ConfigurationTreeItem> structure,
            ICollection<PageViewModelBase> pages,
            ConfigurationBundle configuration)
        {
            AssertionHelper.NotNull(structure, nameof(structure));
            AssertionHelper.NotNull(pages, nameof(pages));
            AssertionHelper.NotNull(configuration, nameof(configuration));

            // The parent page is built and initialized before any child is created, so the parent
            // precedes its children in the page list.
            PageViewModelBase mobileFeaturePage = this.configurationPageViewModelFactory.CreateMobileChatFeatureConfigurationViewModel(configuration.MobileChatFeature, this.displayService);
            mobileFeaturePage.Initialize();
            // Here the tree item is added to the parent collection before the page is added to the
            // page list, but neither collection is read in between, so the final contents are the
            // same as in the other Add methods.
            ConfigurationTreeItem mobileFeature = new ConfigurationTreeItem(TextResources.MobileChatConfigurationMenuItem) {Page = mobileFeaturePage};
            structure.Add(mobileFeature);
            pages.Add(mobileFeaturePage);

            // The children are added in a fixed order, Android, Apple, server pooling, then
            // policies, and that is the order they appear under the mobile chat item.
            AddMobileChatAndroidFeatureConfiguration(mobileFeature.Children, pages, configuration);
            AddMobileChatAppleFeatureConfiguration(mobileFeature.Children, pages, configuration);
            AddMobileChatServerPoolingFeatureConfiguration(mobileFeature.Children, pages, configuration);
            AddMobilePoliciesConfiguration(mobileFeature.Children, pages, configuration);
        }

        /// <summary>
        /// Adds the Foundation API page as a leaf under the Feature category; it has no child
        /// items.
        /// </summary>
        private void AddFoundationApiFeatureConfiguration(
            ICollection<ConfigurationTreeItem> structure,
            ICollection<PageViewModelBase> pages,
            ConfigurationBundle configuration)
        {
            AssertionHelper.NotNull(structure, nameof(structure));
            AssertionHelper.NotNull(pages, nameof(pages));
            AssertionHelper.NotNull(configuration, nameof(configuration));

            // The page is built from the FoundationApiFeature section and the display service.
            PageViewModelBase foundationFeaturePage = this.configurationPageViewModelFactory.CreateFoundationApiFeatureConfigurationViewModel(configuration.FoundationApiFeature, this.displayService);
            foundationFeaturePage.Initialize();
            pages.Add(foundationFeaturePage);
            structure.Add(new ConfigurationTreeItem(TextResources.ApiFeatureConfigurationMenuItem) {Page = foundationFeaturePage});
        }

        /// <summary>
        /// Adds the network page; Build calls it only when the policy reports network proxy
        /// support.
        /// </summary>
        private void AddNetworkConfiguration(
            ICollection<ConfigurationTreeItem> structure,
            ICollection<PageViewModelBase> pages,
            ConfigurationBundle configuration)
        {
            AssertionHelper.NotNull(structure, nameof(structure));
            AssertionHelper.NotNull(pages, nameof(pages));
            AssertionHelper.NotNull(configuration, nameof(configuration));

            // Only the General section is passed, so the network settings come from the same
            // section as the general, logging and advanced pages.
            PageViewModelBase networkConfigurationPage = this.configurationPageViewModelFactory.CreateNetworkConfigurationViewModel(configuration.General);
            networkConfigurationPage.Initialize();
            pages.Add(networkConfigurationPage);
            structure.Add(new ConfigurationTreeItem(TextResources.NetworkConfigurationMenuItem) {Page = networkConfigurationPage});
        }

        /// <summary>
        /// Adds the Exchange page; Build calls it only when the UCMA policy reports Exchange
        /// connectivity as applicable.
        /// </summary>
        private void AddExchangeConfiguration(
            ICollection<ConfigurationTreeItem> structure,
            ICollection<PageViewModelBase> pages,
            ConfigurationBundle configuration)
        {
            AssertionHelper.NotNull(structure, nameof(structure));
            AssertionHelper.NotNull(pages, nameof(pages));
            AssertionHelper.NotNull(configuration, nameof(configuration));

            // The policy passed here is non-null, because Build checks it before calling this
            // method.
            PageViewModelBase configurationPage = this.configurationPageViewModelFactory.CreateExchangeConfigurationViewModel(
                configuration.UcmaAdaptor,
                configuration.General,
                this.moduleConfigurationDependencyPolicy
            );
            configurationPage.Initialize();
            pages.Add(configurationPage);
            structure.Add(new ConfigurationTreeItem(TextResources.ExchangeConfigurationMenuItem) {Page = configurationPage});
        }

        /// <summary>
        /// Adds the advanced page; Build calls it after every other top-level page and before the
        /// Feature category.
        /// </summary>
        private void AddAdvancedConfiguration(
            ICollection<ConfigurationTreeItem> structure,
            ICollection<PageViewModelBase> pages,
            ConfigurationBundle configuration)
        {
            // The page is built only from the General section, so it reads and writes the same
            // General object that several other pages share.
            PageViewModelBase configurationPage = this.configurationPageViewModelFactory.CreateAdvancedConfigurationViewModel(configuration.General);
            configurationPage.Initialize();
            pages.Add(configurationPage);
            structure.Add(new ConfigurationTreeItem(TextResources.AdvancedConfigurationMenuItem) {Page = configurationPage});
        }

        /// <summary>
        /// <see cref="IMessageDisplayService"/> to use for displaying messages to the user.
        /// </summary>
        private readonly IMessageDisplayService displayService;

        /// <summary>
        /// Scheduler service.
        /// </summary>
        private readonly ISchedulerService schedulerService;

        /// <summary>
        /// <see cref="IConfigurationPageViewModelFactory"/> to use for the construction of page view models.
        /// </summary>
        private readonly IConfigurationPageViewModelFactory configurationPageViewModelFactory;

        /// <summary>
        /// Set of features to generate pages for.
        /// </summary>
        private readonly HashSet<ModuleIdentifier> features;

        /// <summary>
        /// License token handler to use for new configuration data.
        /// </summary>
        private readonly ILicenseTokenHandler licenseTokenHandler;

        /// <summary>
        /// File utilities.
        /// </summary>
        private readonly IFileUtilities fileUtilities;

        /// <summary>
        /// Active Directory configuration resolver to use.
        /// </summary>
        private readonly IActiveDirectoryConfigurationResolver activeDirectoryConfigurationResolver;

        /// <summary>
        /// Factory for building Active Directory searchers using connection data.
        /// </summary>
        private readonly ILdapConnectionActiveDirectorySearcherFactory ldapConnectionActiveDirectorySearcherFactory;

        /// <summary>
        /// Current module configuration dependency policy.
        /// </summary>
        private IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy;

        /// <summary>
        /// Host Windows service name.
        /// </summary>
        private readonly String hostWindowsServiceName;

        /// <summary>
        /// UCMA configuration policy to use.
        /// </summary>
        private readonly IUcmaConfigurationPolicy ucmaConfigurationPolicy;

        /// <summary>
        /// Group aliases configuration policy to use.
        /// </summary>
        private readonly IGroupAliasesConfigurationPolicy groupAliasesConfigurationPolicy;
    }
}
