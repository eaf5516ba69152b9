/*
 * Pairs a navigation tree of configuration items with the page view models, null-checking both
 * once at construction and exposing them read-only.
 */
#region

using System.Collections.Generic;

using CaldaVex.Core.Common.Runtime;

#endregion // Using directives.

namespace CaldaVex.Core.ManagementTool.ViewModels.Application
{
internal sealed class ConfigurationStructure
{
    #region Construction

    public ConfigurationStructure(IEnumerable<ConfigurationTreeItem> navigationTree, IEnumerable<PageViewModelBase> pages)
	{
		AssertionHelper.NotNull(navigationTree, nameof(navigationTree));
        AssertionHelper.NotNull(pages, nameof(pages));

        // Sequences are kept by reference, not copied, so later changes to the caller's
        // collections show through.
        NavigationTree = navigationTree;
        Pages = pages;
	}

	#endregion // Construction

	#region Properties

	public IEnumerable<ConfigurationTreeItem> NavigationTree { get; }

    public IEnumerable<PageViewModelBase> Pages { get; }

	#endregion // Properties
}
}
