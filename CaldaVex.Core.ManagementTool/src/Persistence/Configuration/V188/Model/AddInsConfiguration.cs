/*
 * Immutable holder for add-in settings: a nullable enabled flag and a string-to-string map of
 * rewrite rules, kept as the caller's own dictionary reference.
 */
#region Using Directives

using System.Collections.Generic;

#endregion

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V188.Model
{
	internal sealed class AddInsConfiguration
	{
		public AddInsConfiguration(bool? areAddinsEnabled, IDictionary<string, string> addinRewriteRules)
		{
			this.AreAddinsEnabled = areAddinsEnabled;
			this.AddinRewriteRules = addinRewriteRules;
		}

		public bool? AreAddinsEnabled { get; }
		
		public IDictionary<string, string> AddinRewriteRules { get; }
	}
}
