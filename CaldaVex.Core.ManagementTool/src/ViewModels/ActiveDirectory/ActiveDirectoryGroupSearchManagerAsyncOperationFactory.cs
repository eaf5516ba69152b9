/*
 * Builds the two kinds of operation that the group search manager queues: a searcher update and a
 * group search. It holds the services that only the update needs, namely the configuration
 * resolver, the searcher factory and the validation manager's UCMA validator, and passes them to
 * each update operation along with the caller's state provider. Search operations get only the
 * term, the state provider and the cancellation token, so any searcher they use has to come
 * through the shared state provider.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels.ActiveDirectory
{
    using System.Collections.Generic;
    using System.Threading;
    using CaldaVex.Core.Common.ActiveDirectory;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Host.Data.Configuration.Ucma;
    using CaldaVex.Core.ManagementTool.Model;

    internal sealed class ActiveDirectoryGroupSearchManagerAsyncOperationFactory : IActiveDirectoryGroupSearchManagerAsyncOperationFactory
    {
        private readonly IActiveDirectoryConfigurationResolver activeDirectoryConfigurationResolver;
        private readonly ILdapConnectionActiveDirectorySearcherFactory activeDirectorySearcherFactory;
        private readonly IConfigurationValidationManager configurationValidationManager;

        public ActiveDirectoryGroupSearchManagerAsyncOperationFactory(IActiveDirectoryConfigurationResolver activeDirectoryConfigurationResolver, ILdapConnectionActiveDirectorySearcherFactory activeDirectorySearcherFactory, IConfigurationValidationManager configurationValidationManager)
        {
            AssertionHelper.NotNull(activeDirectoryConfigurationResolver, "activeDirectoryConfigurationResolver");
            AssertionHelper.NotNull(activeDirectorySearcherFactory, "activeDirectorySearcherFactory");
            AssertionHelper.NotNull(configurationValidationManager, "configurationValidationManager");

            this.activeDirectoryConfigurationResolver = activeDirectoryConfigurationResolver;
            this.activeDirectorySearcherFactory = activeDirectorySearcherFactory;
            this.configurationValidationManager = configurationValidationManager;
        }

        public IAsyncOperation<object> CreateUpdateActiveDirectorySearcherAsyncOperation(IReadOnlyUcmaAdaptorConfiguration configuration, ActiveDirectoryGroupSearchManagerStateProvider groupSearchManagerStateProvider)
        {
            AssertionHelper.NotNull(configuration, "configuration");
            AssertionHelper.NotNull(groupSearchManagerStateProvider, "groupSearchManagerStateProvider");

            // The validator is read from the validation manager on each call, not stored at
            // construction.
            return new UpdateActiveDirectorySearcherAsyncOperation(configuration, this.activeDirectoryConfigurationResolver, this.configurationValidationManager.UcmaConfigurationValidator, this.activeDirectorySearcherFactory, groupSearchManagerStateProvider);
        }

        public IAsyncOperation<IEnumerable<string>> CreateSearchActiveDirectoryGroupsAsyncOperation(string searchTerm, ActiveDirectoryGroupSearchManagerStateProvider groupSearchManagerStateProvider, CancellationToken cancellationToken)
        {
            // A null term is rejected here, before any operation is created, but an empty term
            // passes this check.
            AssertionHelper.NotNull(searchTerm, "searchTerm");
            AssertionHelper.NotNull(groupSearchManagerStateProvider, "groupSearchManagerStateProvider");

            // The token is captured by the search operation; the update operation is created
            // without one.
            return new SearchActiveDirectoryGroupsAsyncOperation(searchTerm, groupSearchManagerStateProvider, cancellationToken);
        }
    }
}
