/*
 * Immutable result that pairs the search criteria with the returned directory groups. The
 * constructor asserts that both are non-null, and the Limited flag is stored as given.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Groups;

namespace CaldaVex.Core.Collaboration.Connectors {
	public sealed class RequestGroupListResult {
		public RequestGroupListResult(string searchCriteria, bool limited, IEnumerable<DirectoryGroup> groups) {
			AssertionHelper.NotNull(searchCriteria, nameof(searchCriteria));
			AssertionHelper.NotNull(groups, nameof(groups));
			SearchCriteria = searchCriteria;
			Limited = limited;
			Groups = groups;
		}

		public string SearchCriteria { get; }
		public bool Limited { get; }
		public IEnumerable<DirectoryGroup> Groups { get; }
	}
}
