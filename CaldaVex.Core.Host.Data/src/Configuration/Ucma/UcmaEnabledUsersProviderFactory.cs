using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Host.Data.Licensing;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    /// <summary>
    /// A factory for creating <see cref="IEnabledUsersProvider"/> instances.
    /// </summary>
    public sealed class UcmaEnabledUsersProviderFactory : IUcmaEnabledUsersProviderFactory
    {
        private readonly IActiveDirectorySearchFilterTemplateTransformer activeDirectorySearchFilterTemplateTransformer;

        /// <summary>
        /// Initializes a new instance of the <see cref="UcmaEnabledUsersProviderFactory"/> class.
        /// </summary>
        /// <param name="activeDirectorySearchFilterTemplateTransformer">The Active Directory search filter template transformer.</param>
        public UcmaEnabledUsersProviderFactory(IActiveDirectorySearchFilterTemplateTransformer activeDirectorySearchFilterTemplateTransformer)
        {
            // The transformer is shared by every provider this factory creates.
            AssertionHelper.NotNull(activeDirectorySearchFilterTemplateTransformer, "activeDirectorySearchFilterTemplateTransformer");
            this.activeDirectorySearchFilterTemplateTransformer = activeDirectorySearchFilterTemplateTransformer;
        }

        /// <summary>
        /// Creates an instance of <see cref="IEnabledUsersProvider"/>.
        /// </summary>
        /// <param name="activeDirectorySearcher">The Active Directory searcher.</param>
        /// <param name="searchFilterTemplate">The Active Directory search filter template.</param>
        /// <returns>The <see cref="IEnabledUsersProvider"/>.</returns>
        public IEnabledUsersProvider CreateEnabledUsersProvider(IActiveDirectorySearcher activeDirectorySearcher, string searchFilterTemplate)
        {
            AssertionHelper.NotNull(activeDirectorySearcher, "activeDirectorySearcher");
            // Only null is rejected here; an empty template passes this check but is then rejected
            // by the provider constructor.
            AssertionHelper.NotNull(searchFilterTemplate, "searchFilterTemplate");
            // The shared stopwatch factory instance is used, so callers cannot supply their own
            // timing source through this factory.
            return new UcmaEnabledUsersProvider(activeDirectorySearcher, this.activeDirectorySearchFilterTemplateTransformer, searchFilterTemplate, StopwatchFactory.Instance);
        }
    }
}
