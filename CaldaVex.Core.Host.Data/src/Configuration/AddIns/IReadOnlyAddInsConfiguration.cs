/*
 * Declares read-only add-in settings: an enable switch and rewrite rules stored as a
 * string-to-string map.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.AddIns
{
	public interface IReadOnlyAddInsConfiguration
	{
		bool AreAddInsEnabled { get; }
		IDictionary<string, string> AddInRewriteRules { get; }
	}
}
